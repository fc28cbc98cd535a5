/*
 * Typed Parse record for the CheckLog class, holding four string columns: a log type plus a Parse
 * id, a social id and a nickname for a user.
 */
using Parse;

namespace DbStructure
{
    [ParseClassName("CheckLog")]
    public class CheckLog : ParseObject
    {
        [ParseFieldName("LogType")]
        public string LogType
        {
            get { return GetProperty<string>(); }
            set { SetProperty<string>(value); }
        }

        /// <summary>
        /// Stored under the key ParseID, so it is a separate value from the inherited ObjectId of
        /// this record itself.
        /// </summary>
        [ParseFieldName("ParseID")]
        public string ParseID
        {
            get { return GetProperty<string>(); }
            set { SetProperty<string>(value); }
        }

        [ParseFieldName("SocialID")]
        public string SocialID
        {
            get { return GetProperty<string>(); }
            set { SetProperty<string>(value); }
        }

        [ParseFieldName("NickName")]
        public string NickName
        {
            get { return GetProperty<string>(); }
            set { SetProperty<string>(value); }
        }
    }

}
