/*
 * Typed Parse record for DbItemData, storing a serial number and a string payload against a user
 * id string.
 */
using Parse;

namespace DbStructure
{
    [ParseClassName("DbItemData")]
    public class DbItemData : ParseObject
    {
        /// <summary>
        /// Declared long, so the serial number is read and written as a 64-bit value rather than an
        /// int.
        /// </summary>
        [ParseFieldName("SerialID")]
        public long SerialID
        {
            get { return GetProperty<long>(); }
            set { SetProperty<long>(value); }
        }

        [ParseFieldName("UserId")]
        public string UserId
        {
            get { return GetProperty<string>(); }
            set { SetProperty<string>(value); }
        }

        [ParseFieldName("Data")]
        public string Data
        {
            get { return GetProperty<string>(); }
            set { SetProperty<string>(value); }
        }
    }
}
