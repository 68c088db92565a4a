/* Stand-in for Windows' shlwapi.dll: StrCmpLogicalW only, for the level list's natural order
 * (src/ButtonState.cs, Comparer). Runs of digits compare by value, the rest case-insensitively. */
#include <stdint.h>

typedef uint16_t wchar16;

static int is_digit(wchar16 c) { return c >= '0' && c <= '9'; }

static wchar16 fold(wchar16 c) { return (c >= 'A' && c <= 'Z') ? (wchar16)(c + 32) : c; }

int StrCmpLogicalW(const wchar16 *x, const wchar16 *y)
{
    while (*x && *y) {
        if (is_digit(*x) && is_digit(*y)) {
            while (*x == '0') x++;
            while (*y == '0') y++;
            const wchar16 *xs = x, *ys = y;
            while (is_digit(*x)) x++;
            while (is_digit(*y)) y++;
            long lx = x - xs, ly = y - ys;
            if (lx != ly) return lx < ly ? -1 : 1;
            for (long i = 0; i < lx; i++)
                if (xs[i] != ys[i]) return xs[i] < ys[i] ? -1 : 1;
            continue;
        }
        wchar16 a = fold(*x), b = fold(*y);
        if (a != b) return a < b ? -1 : 1;
        x++;
        y++;
    }
    return *x ? 1 : (*y ? -1 : 0);
}
