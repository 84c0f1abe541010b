// Stand-in for BackEnd.Tcp (the server SDK's realtime part): the game's files import the namespace and call nothing in it.
namespace BackEnd.Tcp
{
    public class ErrorInfo
    {
    }
}
