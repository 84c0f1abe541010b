public enum Achievements
{
}
