// Stand-in for Akavache's SQLite-backed cache (Akavache.Sqlite3.SQLitePersistentBlobCache); the program names it only as a type, and this one keeps its entries in memory.
namespace Akavache.Sqlite3
{
    public class SQLitePersistentBlobCache : InMemoryBlobCache
    {
        public SQLitePersistentBlobCache(string databaseFile)
        {
            DatabaseFile = databaseFile;
        }

        public string DatabaseFile { get; }
    }
}
