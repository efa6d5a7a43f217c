/// <summary>
/// Kind of a placed item.
/// </summary>
public enum TYPE
{
    NONE,
    WALL,
    FLOOR
}

/// <summary>
/// Finer kind of an item. The object kinds plus "S" are the OBJTYPE names (WINDOW -> WINDOWS), which
/// the object dropdown relies on.
/// </summary>
public enum SUBTYPE
{
    NONE,
    WAYPOINT,
    WALLSLOT,
    WINDOW,
    DOOR,
    DECO
}

/// <summary>
/// Mode of the planner, chosen by the tabs (FREEFORM, OBJECTS) and the cut toggle (CUTTING).
/// </summary>
public enum MODE
{
    FREEFORM,
    MODULES,
    OBJECTS,
    CUTTING
}

/// <summary>
/// Category of the objects to place; the order matches the category dropdown.
/// </summary>
public enum OBJTYPE
{
    NONE,
    WINDOWS,
    DOORS,
    DECO
}

/// <summary>
/// Which part of the interface a blocking mask covers.
/// </summary>
public enum BLOCKINGMASK
{
    None,
    Toolbar,
    ToolbarWithoutBuild,
    ToolbarWithoutCut,
    FullScreen,
    IsoCamView
}

/// <summary>
/// Answer of the Yes/No/Ok dialog; Default while no button was pressed.
/// </summary>
public enum UserAnswer
{
    Default,
    Yes,
    No
}

/// <summary>
/// Special material of an item or a wall face. Saved by name order, so keep the order.
/// </summary>
public enum CustomMaterial
{
    None,
    Glas
}
