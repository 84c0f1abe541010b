namespace _03_Scripts.Core
{
}
