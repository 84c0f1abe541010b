namespace _03_Scripts.Utils
{
}
