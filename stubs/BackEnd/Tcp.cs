// Stand-in for BackEnd.Tcp (the server SDK's realtime part): the game's files name the namespace only.
namespace BackEnd.Tcp
{
    public class ErrorInfo
    {
    }
}
