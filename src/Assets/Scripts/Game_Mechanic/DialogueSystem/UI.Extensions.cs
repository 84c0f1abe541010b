namespace UI.Extensions
{
}
