// Stand-in for the product's hidden-string store. The code names its strings by number only; this store
// never holds their text: every id gives the token "s<id>", so one id always gives one token and two ids
// never give the same one.

internal static class StringTable
{
    public static string Get(int id) => "s" + id;

    public static string GetString(int id) => Get(id);

    public static string GetResourceString(int id) => Get(id);

    public static string jau(int id) => Get(id);
}

internal static class LookupKeys
{
    public static string Get(int id) => StringTable.Get(id);

    public static string GetString(int id) => StringTable.Get(id);

    public static string ayn(int id) => StringTable.Get(id);
}

internal static class n
{
    public static string es(int id) => StringTable.Get(id);
}
