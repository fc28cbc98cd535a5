/*
 * Typed Parse record for UserInfo, holding a player's account profile: two id strings, a name, a
 * level, gold and cash counters, several serialized data strings and a save time. Each property is
 * a thin wrapper whose getter and setter go through the inherited Parse property store under the
 * key named in its ParseFieldName attribute. Because the key comes from the attribute, renaming a
 * C# property leaves the stored column name unchanged.
 */
using Parse;

namespace DbStructure
{
    [ParseClassName("UserInfo")]
    public class UserInfo : ParseObject
    {
        [ParseFieldName("FID")]
        public string FID
        {
            get { return GetProperty<string>(); }
            set { SetProperty<string>(value); }
        }

        [ParseFieldName("GID")]
        public string GID
        {
            get { return GetProperty<string>(); }
            set { SetProperty<string>(value); }
        }

        [ParseFieldName("Name")]
        public string Name
        {
            get { return GetProperty<string>(); }
            set { SetProperty<string>(value); }
        }

        [ParseFieldName("Lv")]
        public int Lv
        {
            get { return GetProperty<int>(); }
            set { SetProperty<int>(value); }
        }

        /// <summary>
        /// Gold and Cash are plain int columns with no bounds applied here, so callers must keep
        /// values within int range.
        /// </summary>
        [ParseFieldName("Gold")]
        public int Gold
        {
            get { return GetProperty<int>(); }
            set { SetProperty<int>(value); }
        }

        [ParseFieldName("Cash")]
        public int Cash
        {
            get { return GetProperty<int>(); }
            set { SetProperty<int>(value); }
        }

        /// <summary>
        /// AccData, ItemData, Equip, History, Achieve and StatLv are all opaque strings whose
        /// encoding is chosen by the code that writes them.
        /// </summary>
        [ParseFieldName("AccData")]
        public string AccData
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

        [ParseFieldName("Equip")]
        public string Equip
        {
            get { return GetProperty<string>(); }
            set { SetProperty<string>(value); }
        }

        [ParseFieldName("History")]
        public string History
        {
            get { return GetProperty<string>(); }
            set { SetProperty<string>(value); }
        }

        [ParseFieldName("Achieve")]
        public string Achieve
        {
            get { return GetProperty<string>(); }
            set { SetProperty<string>(value); }
        }
        
        [ParseFieldName("StatLv")]
        public string StatLv
        {
            get { return GetProperty<string>(); }
            set { SetProperty<string>(value); }
        }

        /// <summary>
        /// Set by the caller, not the server, unlike the inherited creation and update timestamps.
        /// </summary>
        [ParseFieldName("SaveDate")]
        public System.DateTime SaveDate
        {
            get { return GetProperty<System.DateTime>(); }
            set { SetProperty<System.DateTime>(value); }
        }
    }
}
