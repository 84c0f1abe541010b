namespace RaltaTra
{
}
