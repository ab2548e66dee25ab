/*
 * User and group kinds numbered 0 to 3: AdminGroup, Admin, UserGroup, User.
 */
namespace SETUP_UI.Common.Enums
{
    public enum UserType
    {
        AdminGroup,
		Admin,
		UserGroup,
		User
    }
}
