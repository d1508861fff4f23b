// Stand-in for the program's hidden string table: every id gives the placeholder "[id]", since the
// strings behind the ids are not part of this source.
namespace Localization
{
    public static class StringTable
    {
        public static string GetString(int id)
        {
            return "[" + id + "]";
        }
    }
}
