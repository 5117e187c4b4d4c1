/*
 * Accepts a key whose summed character scores equal the app name's checksum or that of one fixed
 * name; for example, app "Z" (25) accepts "55555".
 */
namespace AbLiteRegistration.Logic
{
    public class KeyManagerCheck
    {

        public static bool IsValid(string key, string appName)
        {
            int result = 0;
            for (int i = 0; i < key.Length; i++)
            {
                char c = key[i];
                result += KeyManager.GetValueOfChar(c);
            }

            int erg1 = KeyManager.GetQuersumme(appName);
            int erg2 = KeyManager.GetQuersumme("Obrotia");

            return result == erg1 || result == erg2;
        }

    }
}
