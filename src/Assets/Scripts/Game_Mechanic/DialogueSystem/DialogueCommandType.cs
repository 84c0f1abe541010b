/// <summary>
/// Commands a dialogue can issue, named in lowercase with underscores.
/// </summary>
public enum DialogueCommandType
{
    shake_character,
    set_character_count,
    hide_ui,
    show_ui,
    hide_dialogue,
    waitfor,
    show_dialogue,
    show_ui_dialog,
    show_tutorial,
    gamestart_storymode
}
