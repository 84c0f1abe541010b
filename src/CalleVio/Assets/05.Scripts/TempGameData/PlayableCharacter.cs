public enum PlayableCharacter
{
}
