/*
 * Typed Parse record for DbRanking, linking a user id string to an integer Rank in each stored
 * row.
 */
using Parse;

namespace DbStructure
{
    [ParseClassName("DbRanking")]
    public class DbRanking : ParseObject
    {
        [ParseFieldName("UserID")]
        public string UserID
        {
            get { return GetProperty<string>(); }
            set { SetProperty<string>(value); }
        }

        [ParseFieldName("Rank")]
        public int Rank
        {
            get { return GetProperty<int>(); }
            set { SetProperty<int>(value); }
        }
    }
}
