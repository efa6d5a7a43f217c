/*
 * Names Unity's 32 layer indices, 0 to 31; members named L followed by a number keep slots that
 * have no name. A mask for one layer is 1 << index, so Floor at 11 gives 2048.
 */
namespace Plugins.GalreVik.Util.Layers
{
    public enum Layer
    {
        //Unity System
        Default = 0,
        TransparentFX = 1,
        IgnoreRaycast = 2,
        L3 = 3,
        Water = 4,
        UI = 5,
        L6 = 6,
        L7 = 7,

        currWall = 8,
        Selectables = 9,
        BoxObjects = 10,
        Floor = 11,
        Player = 12,
        Wall = 13,
        EscapeRoute = 14,
        TestOBJ = 15,
        IgnorePhysics = 16,
        VROnly = 17,
        L18 = 18,
        L19 = 19,
        L20 = 20,
        L21 = 21,
        L22 = 22,
        L23 = 23,
        L24 = 24,
        L25 = 25,
        L26 = 26,
        L27 = 27,
        L28 = 28,
        L29 = 29,
        L30 = 30,
        L31 = 31
    }
}
