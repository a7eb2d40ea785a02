/*
 * Roles a user can hold; numbering starts at 1, so 0 names none.
 */
namespace OBROVIK.Utility.DomainModel.Users.Enums
{
    public enum UserRoles
    {
        Admin = 1,
        User = 2
    }
}
