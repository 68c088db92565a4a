/*
 * Swaps a UI Image between normal, hover, pressed and disabled sprites as Unity's EventSystem
 * delivers pointer down, up, enter and exit events. It plays button sounds through MainController
 * when one exists. The four flags record pointer state so each handler can pick the right sprite;
 * for example, the pressed sprite comes back when a held pointer re-enters. Enabled and Disabled
 * switch the sprite and the Button's interactable flag, and while disabled every pointer handler
 * does nothing. Pulsate is a looping scale animation, and Comparer orders files and textures in
 * natural name order.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Game;

public class ButtonState : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler
{
    [SerializeField] private Image buttonImage;
    [SerializeField] private bool firstScene;
    [SerializeField] private Button currentButton;
    [Header("Sprites")]
    [SerializeField] private Sprite normal;
    [SerializeField] private Sprite hover;
    [SerializeField] private Sprite pressed;
    [SerializeField] private Sprite disable;

    [HideInInspector] private bool onNormal;
    [HideInInspector] private bool onHover;
    [HideInInspector] private bool onPressed;
    [HideInInspector] private bool onDisabled;
   
    public Image ButtonImage { get => buttonImage; set => buttonImage = value; }
    public Button CurrentButton { get => currentButton; set => currentButton = value; }
    public Sprite Normal { get => normal; set => normal = value; }
    /// <summary>
    /// Assigning through this property also logs the new sprite's name, so a null value throws
    /// before anything is stored.
    /// </summary>
    public Sprite Hover { get => hover; set { Debug.Log(value.name); hover = value; } }
    public Sprite Pressed { get => pressed; set => pressed = value; }
    public Sprite Disable { get => disable; set => disable = value; }
    public bool OnNormal { get => onNormal; set => onNormal = value; }
    public bool OnHover { get => onHover; set => onHover = value; }
    public bool OnPressed { get => onPressed; set => onPressed = value; }
    public bool OnDisabled { get => onDisabled; set => onDisabled = value; }

    /// <summary>
    /// Takes the Image and Button from this same GameObject when the Inspector left them
    /// unassigned; the handlers below rely on ButtonImage being set by then.
    /// </summary>
    private void Awake()
    {
        if (ButtonImage == null)
        {
            ButtonImage = GetComponent<Image>();
        }

        if (CurrentButton == null)
        {
            CurrentButton = GetComponent<Button>();
        }
    }

    private void OnEnable()
    {
        // Resets to the normal look on each enable, since a panel may have been hidden mid-hover;
        // a disabled button keeps its disabled look.
        ButtonImage.sprite = OnDisabled ? Disable : Normal;

        OnHover = false;
    }

    /// <summary>
    /// Shows the pressed sprite and plays the push sound on every press, not only in the first
    /// scene. OnPressed stays true until OnPointerUp, so dragging out and back in can restore the
    /// pressed look.
    /// </summary>
    public void OnPointerDown(PointerEventData eventData)
    {
        if (!OnDisabled)
        {
            ButtonImage.sprite = Pressed;
            OnPressed = true;

            if(MainController.instance != null)
            {
                MainController.instance.PlayEffect(MainController.Music.ButtonOrTogglePush);
            }
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (!OnDisabled)
        {
            // Releasing over the button returns to the hover sprite; releasing elsewhere returns
            // to the normal one.
            if (OnHover)
            {
                ButtonImage.sprite = Hover;
            }
            else
            {
                ButtonImage.sprite = Normal;
            }

            OnPressed = false;
        }
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        if (!OnDisabled)
        {
            // The highlight sound plays only on buttons flagged as firstScene.
            if (MainController.instance != null && firstScene)
            {
                MainController.instance.PlayEffect(MainController.Music.ButtonHighlight);
            }

            if (OnPressed)
            {
                ButtonImage.sprite = Pressed;
            }
            else
            {
                ButtonImage.sprite = Hover;
            }

            OnHover = true;
        }
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if (!OnDisabled)
        {
            // Leaving shows the normal sprite even while pressed. OnPressed is left set, so
            // re-entering before release shows Pressed again.
            ButtonImage.sprite = Normal;

            OnHover = false;
        }
    }

    /// <summary>
    /// Clears every pointer flag as well, so a button disabled mid-press or mid-hover starts from
    /// the normal look once re-enabled.
    /// </summary>
    public void Enabled()
    {
        ButtonImage.sprite = Normal;

        OnPressed = false;
        OnHover = false;

        OnDisabled = false;

        if(CurrentButton != null)
        {
            CurrentButton.interactable = true;
        }
    }

    /// <summary>
    /// Leaves OnPressed and OnHover untouched; they matter again only after Enabled, which clears
    /// them.
    /// </summary>
    public void Disabled()
    {
        ButtonImage.sprite = Disable;

        OnDisabled = true;

        if (CurrentButton != null)
        {
            CurrentButton.interactable = false;
        }

    }

    /// <summary>
    /// Scales the object toward 1.1 on each axis, then back to 1, moving at most 0.01 per frame
    /// along the line between them. The gap from 1 to 1.1 is about 0.173 long, so each half takes
    /// 18 frames, plus one frame to turn. MoveTowards lands exactly on its target, which lets the
    /// equality checks flip direction. The loop never ends, so the caller has to stop the coroutine
    /// or disable the object.
    /// </summary>
    public IEnumerator Pulsate()
    {
        bool growing = true;

        while(true)
        {
            if(growing)
            {
                if(gameObject.transform.localScale != new Vector3(1.1f, 1.1f, 1.1f))
                {
                    gameObject.transform.localScale = Vector3.MoveTowards(gameObject.transform.localScale, new Vector3(1.1f, 1.1f, 1.1f), 0.01f);
                }
                else
                {
                    growing = !growing;
                }
            }
            else
            {
                if (gameObject.transform.localScale != Vector3.one)
                {
                    gameObject.transform.localScale = Vector3.MoveTowards(gameObject.transform.localScale, Vector3.one, 0.01f);
                }
                else
                {
                    growing = !growing;
                }
            }
           
            yield return null;
        }
    }
}

/// <summary>
/// Uses the Windows shlwapi function StrCmpLogicalW, so runs of digits compare as numbers: "a2"
/// sorts before "a10". It depends on that Windows library being available.
/// </summary>
public class Comparer : IComparer<System.IO.FileInfo>, IComparer<Texture2D>
{
    [System.Runtime.InteropServices.DllImport("shlwapi.dll", CharSet = System.Runtime.InteropServices.CharSet.Unicode)]
    private static extern int StrCmpLogicalW(string x, string y);

    public int Compare(System.IO.FileInfo x, System.IO.FileInfo y)
    {
        // Files compare by the part of the name before the first dot, so "level10.png" is compared
        // as "level10".
        return StrCmpLogicalW(x.Name.Split('.')[0], y.Name.Split('.')[0]);
    }

    public int Compare(Texture2D x, Texture2D y)
    {
        return StrCmpLogicalW(x.name, y.name);
    }
}
