/*
 * Five map levels, numbered with even values from 0 to 8.
 */
namespace SolvaLin.TileDownloading.Enums
{
    public enum LayerLevels
    {
        LEVEL1 = 0,
        LEVEL2 = 2,
        LEVEL3 = 4,
        LEVEL4 = 6,
        LEVEL5 = 8,
    }
}
