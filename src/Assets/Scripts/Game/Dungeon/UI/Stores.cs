namespace Stores
{
}
