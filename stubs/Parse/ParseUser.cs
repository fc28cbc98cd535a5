// Stand-in for the Parse SDK's users: accounts are the "_User" objects of the server file; the current user lives in this process.
using System;
using System.Threading.Tasks2;
using Newtonsoft.Json.Linq;

namespace Parse
{
    [ParseClassName("_User")]
    public class ParseUser : ParseObject
    {
        private static ParseUser current;
        private static string currentServer;

        [ParseFieldName("username")]
        public string Username
        {
            get { return GetProperty<string>(); }
            set { SetProperty<string>(value); }
        }

        [ParseFieldName("password")]
        public string Password
        {
            get { return GetProperty<string>(); }
            set { SetProperty<string>(value); }
        }

        // Null before a login, after a logout, and once the setting names another server file.
        public static ParseUser CurrentUser
        {
            get { return current != null && currentServer == ServerFile.Path ? current : null; }
        }

        // Saves the new account and logs it in; fails when the name is empty or taken.
        public Task SignUpAsync()
        {
            return Task.Run(() =>
            {
                if (string.IsNullOrEmpty(Username) || string.IsNullOrEmpty(Password))
                    throw new InvalidOperationException("Cannot sign up a user with an empty name or password.");
                if (Find(Username) != null)
                    throw new InvalidOperationException("Account already exists for this username.");
                Task save = SaveAsync();
                if (save.IsFaulted)
                    throw save.Exception;
                SetCurrent(this);
                return true;
            });
        }

        public static Task<ParseUser> LogInAsync(string username, string password)
        {
            return Task.Run(() =>
            {
                JProperty account = Find(username);
                // The password is compared with the stored text here, while a Parse server keeps
                // only a hash and never sends the password back.
                if (account == null || (string)account.Value["password"] != password)
                    throw new InvalidOperationException("Invalid username/password.");
                ParseUser user = FromRecord<ParseUser>(account.Name, (JObject)account.Value);
                SetCurrent(user);
                return user;
            });
        }

        public static Task LogOutAsync()
        {
            return Task.Run(() =>
            {
                current = null;
                return true;
            });
        }

        private static JProperty Find(string username)
        {
            foreach (JProperty account in Table(ClassNameOf(typeof(ParseUser))).Properties())
            {
                if ((string)account.Value["username"] == username)
                    return account;
            }
            return null;
        }

        private static void SetCurrent(ParseUser user)
        {
            current = user;
            currentServer = ServerFile.Path;
        }
    }
}
