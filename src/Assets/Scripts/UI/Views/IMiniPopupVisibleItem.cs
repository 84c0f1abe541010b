/// <summary>
/// Two string getters, one for a title and one for a description text.
/// </summary>
public interface IMiniPopupVisibleItem
{
    string GetTitleText();
    string GetDescriptionText();
}
