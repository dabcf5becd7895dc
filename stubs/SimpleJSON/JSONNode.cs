// Stand-in for the SimpleJSON library: the JSONNode type, which src only declares a field of.
namespace SimpleJSON
{
    public class JSONNode { }
}
