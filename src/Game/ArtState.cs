/*
 * Serializable progress stages of an art piece, from unavailable through done or restarted.
 */
using System;

namespace Game
{
    [Serializable]
    public enum ArtState { NotAvailable, NotStarted, InProgress, Done, Restart }
}
