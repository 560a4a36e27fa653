// Stand-in for AppSupport's string table, which holds the program's hidden strings. It holds no
// strings: they are not decoded or written out here.
namespace AppSupport
{
    public static class StringTable2
    {
        public static string GetString(int id) => string.Empty;
    }
}
