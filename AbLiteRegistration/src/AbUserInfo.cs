/*
 * Plain holder for a user's email, names and abid, stored by UserInfoHelper.
 */
namespace AbLiteRegistration
{
    public class AbUserInfo
    {
        public string email;
        public string firstName;
        public string lastName;
        public string abid;

    }
}
