/*
 * Empty ParseObject subclass registered under the class name "UserId".
 */
using Parse;

namespace DbStructure
{
    [ParseClassName("UserId")]
    public class UserId : ParseObject
    {
    }
}
