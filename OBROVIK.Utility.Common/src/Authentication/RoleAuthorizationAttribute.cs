/*
 * MVC authorization filter for a controller or action. It reads the principal set by
 * authentication and ends the request with 401 when nobody is signed in. It ends it with 403 when
 * the principal lacks a role claim equal to the enum's name. Otherwise Result stays unset and the
 * action runs.
 */
using System;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Filters;
using OBROVIK.Utility.DomainModel.Users.Enums;

namespace OBROVIK.Utility.Common.Authentication
{
    /// <summary>
    /// Lets only signed-in users of the role through: 401 without a user, 403 for another role.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method)]
    public class RoleAuthorizationAttribute : Attribute, IAuthorizationFilter
    {
        private readonly UserRoles role;

        public RoleAuthorizationAttribute(UserRoles role)
        {
            this.role = role;
        }

        public void OnAuthorization(AuthorizationFilterContext context)
        {
            var user = context.HttpContext.User;
            // A null user or identity counts as not signed in.
            if (user?.Identity?.IsAuthenticated != true)
            {
                context.Result = new UnauthorizedResult();
            }
            else if (!user.IsInRole(role.ToString()))
            {
                context.Result = new StatusCodeResult(403);
            }
        }
    }
}
