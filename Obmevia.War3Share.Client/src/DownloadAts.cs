/*
 * Distinct power-of-two bit flags that combine with OR; None means no bit is set.
 */
using System;

namespace Obmevia.War3Share.Client
{
    [Flags]
    public enum DownloadAts
    {
        None = 0x0,
        SelectReplay = 0x1,
        WatchReplay = 0x2,
        Manual = 0x4,
    }
}
