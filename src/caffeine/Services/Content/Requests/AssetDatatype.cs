/*
 * Bit flags for asset kinds, with no zero member. Flags combine with |: Thumbnail | Content is 5.
 */
using System;

namespace Caffeine.Services.Content.Requests
{
    [Flags]
    public enum AssetDatatype
    {
        Thumbnail     = 1, //0001
        CategoryImage = 2, //0010
        Content       = 4, //0100
        Assembly      = 8, //1000
    }

}
