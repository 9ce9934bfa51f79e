/*
 * Static helpers that save and read one GUID string in platform secure storage under a fixed key,
 * read a file's bytes, and check for internet access. A storage failure makes StoreGuid return
 * false and GetGuid return an empty string.
 */
namespace MauiCSharpInteropWebView;

public static class Utils
{
    /// <summary>
    /// StoreGuid and GetGuid share this key, so changing it leaves values stored earlier
    /// unreachable.
    /// </summary>
    private const string DFN_TOKEN_STRING = "fgsdgwerioer134124!";

    public static async Task<bool> StoreGuid(string sguid)
    {
        bool bret = false;

        try
        {
            await SecureStorage.SetAsync(DFN_TOKEN_STRING, sguid);
            bret = true;
        }
        catch (Exception ex)
        {


        }


        return bret;
    }

    public static async Task<string> GetGuid()
    {

        string sguid = "";

        try
        {
            // GetAsync returns null when nothing is stored under the key, which is different from
            // the empty string returned when the read throws.
            sguid = await SecureStorage.GetAsync(DFN_TOKEN_STRING);
        }
        catch (Exception ex)
        {
            // Possible that device doesn't support secure storage on device.
            
        }


        return sguid;
    }

   public static byte[] GetBitmapFromCache(string fileName)
   {
        // Reads the whole file at the given path, and a missing file throws.
        return File.ReadAllBytes(fileName);
   }

    public static bool CheckInternetConnection()
    {
        bool b = false;
        var current = Connectivity.NetworkAccess;

        // Only NetworkAccess.Internet counts, so ConstrainedInternet, Local or None all give
        // false.
        if (current == NetworkAccess.Internet)
        {
            b = true;
        }

        return b;
    }


}
