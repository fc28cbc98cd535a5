/*
 * Typed Parse record for DbPvpUserInfo that stores a player profile: user id, character type,
 * name, level, serialized stats and items, fight power, battle points, wins, last rank and a save
 * time. Each property's getter and setter go through the inherited GetProperty and SetProperty
 * calls, which map the C# property to the key given in its ParseFieldName attribute.
 */
using Parse;

namespace DbStructure
{
    [ParseClassName("DbPvpUserInfo")]
    public class DbPvpUserInfo : ParseObject
    {
        [ParseFieldName("UserID")]
        public string UserID
        {
            get { return GetProperty<string>(); }
            set { SetProperty<string>(value); }
        }

        [ParseFieldName("CharType")]
        public int CharType
        {
            get { return GetProperty<int>(); }
            set { SetProperty<int>(value); }
        }

        [ParseFieldName("Name")]
        public string Name
        {
            get { return GetProperty<string>(); }
            set { SetProperty<string>(value); }
        }

        [ParseFieldName("Level")]
        public int Level
        {
            get { return GetProperty<int>(); }
            set { SetProperty<int>(value); }
        }

        /// <summary>
        /// Kept as a string, so any per-stat structure must be encoded by the caller before saving
        /// and parsed again after loading.
        /// </summary>
        [ParseFieldName("StatLevel")]
        public string StatLevel
        {
            get { return GetProperty<string>(); }
            set { SetProperty<string>(value); }
        }

        [ParseFieldName("ItemData")]
        public string ItemData
        {
            get { return GetProperty<string>(); }
            set { SetProperty<string>(value); }
        }

        /// <summary>
        /// The only double-typed column here, so fight power can hold fractional values.
        /// </summary>
        [ParseFieldName("FightPower")]
        public double FightPower
        {
            get { return GetProperty<double>(); }
            set { SetProperty<double>(value); }
        }

        [ParseFieldName("BattlePoint")]
        public int BattlePoint
        {
            get { return GetProperty<int>(); }
            set { SetProperty<int>(value); }
        }

        [ParseFieldName("WinCount")]
        public int WinCount
        {
            get { return GetProperty<int>(); }
            set { SetProperty<int>(value); }
        }

        [ParseFieldName("LastRank")]
        public int LastRank
        {
            get { return GetProperty<int>(); }
            set { SetProperty<int>(value); }
        }
        
        /// <summary>
        /// A caller-set DateTime column, distinct from the inherited creation and update times that
        /// Parse maintains itself.
        /// </summary>
        [ParseFieldName("SaveDateTime")]
        public System.DateTime SaveDateTime
        {
            get { return GetProperty<System.DateTime>(); }
            set { SetProperty<System.DateTime>(value); }
        }
    }
}
