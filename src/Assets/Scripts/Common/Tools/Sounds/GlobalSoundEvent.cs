/// <summary>
/// Collects event names as string constants, one group for global control and the rest for
/// interface sounds; the class has no fields or methods besides these. The first three name the
/// pause, resume and stop-all events. The comments then group interface sounds for menus, generic
/// buttons, the journal, the inventory, rune keys and slots, world hover and tooltips. After those
/// come terminal sounds for rune hover and the virtual keyboard, and one error for a missing
/// object. Each value is posted as written, so changing a string changes which event plays.
/// </summary>
public class GlobalSoundEvent
{
    public const string GLOBAL_PAUSE = "Global_pause";
    public const string GLOBAL_RESUME = "Global_resume";
    public const string GLOBAL_STOP_ALL = "Stop_all";

    //UI
    public const string DEFAULT_CLIC = "Play_generic_valid";
    public const string DEFAULT_CANCEL = "Play_generic_annul";
    public const string DEFAULT_BACK = "Play_menu_return";
    public const string DEFAULT_OVER = "Play_generic_hover";
    public const string JOURNAL_INVENTORY_OVER = "Play_inGame_hover";

    public const string MENU_CLIC = "Play_menu_clic";
    public const string MENU_OVER = "Play_menu_hover";

    public const string START_GAME = "Play_menu_startGame";

    public const string JOURNAL_OPEN = "Play_journal_open";
    public const string JOURNAL_CLOSE = "Play_journal_close";

    public const string INVENTORY_OPEN = "Play_inventory_open";
    public const string INVENTORY_CLOSE = "Play_inventory_close";
    public const string INVENTORY_ITEM = "Play_inventory_grab";
    public const string INVENTORY_ITEM_NEW = "Play_inventory_newObject";

    public const string KEY_OVER = "Play_runes_hover";
    public const string KEY_DRAG = "Play_runes_snap";
    public const string SLOT_DROP = "Play_runes_slot";
    public const string SLOT_REMOVE = "Play_journal_runes_unslot";
    public const string WRONG_RUNES = "Play_runes_incorrect";
    public const string VALID_RUNES = "Play_runes_glow";
    public const string VALID_SLOTS = "Play_runes_valid";
    public const string WORLD_OVER = "Play_world_hover";

    public const string TOOL_TIP = "Play_popUp_tooltip";

    //Terminal
    public const string WORLD_RUNE_OVER = "Play_world_rune_hover";

    public const string KEYBOARD_TAP = "Play_virtualKB_tap";
    public const string KEYBOARD_OVER = "Play_virtualKB_hover";
    public const string KEYBOARD_VALID = "Play_virtualKB_validate";

    //ERROR
    public const string ITEM_ERROR = "Play_player_missingObject";
}
