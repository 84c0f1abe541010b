// Stand-in for JsonFx.Json: the game's files import the namespace and call nothing in it.
namespace JsonFx.Json
{
    public static class JsonReader
    {
    }
}
