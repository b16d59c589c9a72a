/*
 * Label and instruction text shown for the user login section.
 */
namespace Caffeine.Editor
{
    public static class UserAuthConst
    {
        public const string kFirstBoxGroup = "User Login";
        public const string kInstructionText = "Please use your BriraDor E-Mail & Password";
    }
}
