/*
 * Maps one row of the Parse class BlockUser to typed properties, pairing a user identifier string
 * with an integer StrID column.
 */
using Parse;

namespace DbStructure
{
    [ParseClassName("BlockUser")]
    public class BlockUser : ParseObject
    {
        [ParseFieldName("UserID")]
        public string UserID
        {
            get { return GetProperty<string>(); }
            set { SetProperty<string>(value); }
        }

        [ParseFieldName("StrID")]
        public int StrID
        {
            get { return GetProperty<int>(); }
            set { SetProperty<int>(value); }
        }
    }
}
