/*
 * Reads and changes rows of the User table. User reads share the SelectUsers column list and map
 * rows through ReadUser, or through ReadBaseInfo when only id and login are needed. Password
 * hashes are returned only through GetUserByLogin's out parameter and are written by CreateUser
 * and UpdateUser. DeleteUsers and UnlockUsers share ChangeUsers, which runs one statement per id
 * inside a single transaction.
 */
using OBROVIK.Utility.Ioc;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using OBROVIK.DataAccess.Data.Abstract;
using OBROVIK.DataAccess.Data.Users.Models;
using OBROVIK.DataAccess.DbController;
using OBROVIK.DataAccess.DbController.Common;
using OBROVIK.DataAccess.DbController.Controller;
using OBROVIK.Utility.DomainModel.Users;
using OBROVIK.Utility.DomainModel.Users.Enums;

namespace OBROVIK.DataAccess.Data.Users
{
    [CountableLifestyle(ManagementLifestyle.Singleton)]
    [ImplementationOf(typeof(IUsersDataAccess))]
    public class UsersDataAccess : BaseDataAccess, IUsersDataAccess
    {
        /// <summary>
        /// These are the columns ReadUser reads, so any query mapped through ReadUser must select
        /// at least these.
        /// </summary>
        private const string SelectUsers = "SELECT \"user_id\",\"login\",\"role\",\"is_locked\" FROM \"User\"";

        public List<User> GetUsers()
        {
            using (IDbController db = DatabaseFactory.CreateController(Settings, ConnectionString))
            {
                // An empty parameter array is passed because this SelectMultiple overload takes
                // parameters before the mapper even when there are none.
                return db.SelectMultiple(SelectUsers + " ORDER BY \"user_id\"", new IDbDataParameter[0], ReadUser);
            }
        }

        public User GetUserById(int userId)
        {
            using (IDbController db = DatabaseFactory.CreateController(Settings, ConnectionString))
            {
                return db.SelectMultiple(SelectUsers + " WHERE \"user_id\"=@userId", new[] { db.CreateParameter("userId", userId) }, ReadUser).FirstOrDefault();
            }
        }

        public User GetUserByLogin(string login, out string passwordHash)
        {
            // hash is filled by the mapper lambda, since the out parameter can't be assigned
            // inside it. When no login matches, the mapper never runs, so both the user and the
            // hash come back null.
            string hash = null;
            using (IDbController db = DatabaseFactory.CreateController(Settings, ConnectionString))
            {
                User user = db.SelectMultiple("SELECT \"user_id\",\"login\",\"role\",\"is_locked\",\"password_hash\" FROM \"User\" WHERE \"login\"=@login",
                    new[] { db.CreateParameter("login", login) }, reader => { hash = reader["password_hash"] as string; return ReadUser(reader); }).FirstOrDefault();
                passwordHash = hash;
                return user;
            }
        }

        public int GetUserCount()
        {
            using (IDbController db = DatabaseFactory.CreateController(Settings, ConnectionString))
            {
                return Convert.ToInt32(db.ExecuteScalar("SELECT COUNT(*) FROM \"User\""));
            }
        }

        public Dictionary<string, int> GetUserLogins()
        {
            using (IDbController db = DatabaseFactory.CreateController(Settings, ConnectionString))
            {
                // ToDictionary throws if two rows share a login or if a login is NULL.
                return db.SelectMultiple("SELECT \"user_id\",\"login\" FROM \"User\"", new IDbDataParameter[0], ReadBaseInfo)
                    .ToDictionary(u => u.Login, u => u.UserId);
            }
        }

        public int CreateUser(User user, string passwordHash)
        {
            using (IDbController db = DatabaseFactory.CreateController(Settings, ConnectionString))
            {
                // New users always start unlocked, and RETURNING yields the generated user_id.
                return Convert.ToInt32(db.ExecuteScalar("INSERT INTO \"User\"(\"login\",\"password_hash\",\"role\",\"is_locked\")VALUES(@login,@passwordHash,@role,0) RETURNING \"user_id\"",
                    db.CreateParameter("login", user.Login),
                    db.CreateParameter("passwordHash", passwordHash),
                    db.CreateParameter("role", (int)user.Role)));
            }
        }

        public bool UpdateUser(User user, string passwordHash)
        {
            using (IDbController db = DatabaseFactory.CreateController(Settings, ConnectionString))
            {
                // COALESCE keeps the stored hash when passwordHash is null, so null means the
                // password stays unchanged. The method returns true only when the statement
                // reports at least one affected row.
                return db.ExecuteNonQuery("UPDATE \"User\" SET \"login\"=@login,\"role\"=@role,\"password_hash\"=COALESCE(@passwordHash,\"password_hash\") WHERE \"user_id\"=@userId",
                    db.CreateParameter("login", user.Login),
                    db.CreateParameter("role", (int)user.Role),
                    db.CreateParameter("passwordHash", passwordHash),
                    db.CreateParameter("userId", user.UserId)) > 0;
            }
        }

        /// <summary>
        /// Only users that were actually deleted are returned; an id with no row adds nothing,
        /// because RETURNING yields no row for it.
        /// </summary>
        public List<UserBaseInfo> DeleteUsers(int[] userIds)
        {
            return ChangeUsers(userIds, "DELETE FROM \"User\" WHERE \"user_id\"=@userId RETURNING \"user_id\",\"login\"");
        }

        /// <summary>
        /// Only is_locked is cleared. An id with no matching row adds nothing to the result.
        /// </summary>
        public List<UserBaseInfo> UnlockUsers(int[] userIds)
        {
            return ChangeUsers(userIds, "UPDATE \"User\" SET \"is_locked\"=0 WHERE \"user_id\"=@userId RETURNING \"user_id\",\"login\"");
        }

        /// <summary>
        /// Runs the statement for each id in one transaction; returns the users it touched.
        /// </summary>
        private List<UserBaseInfo> ChangeUsers(int[] userIds, string sql)
        {
            var result = new List<UserBaseInfo>();
            using (IDbController db = DatabaseFactory.CreateController(Settings, ConnectionString))
            {
                db.BeginTransaction();
                // A null array is treated as empty: the transaction opens and commits with no
                // changes, and the returned list is empty.
                foreach (int userId in userIds ?? new int[0])
                {
                    // The statement goes through SelectMultiple so that its RETURNING row is read
                    // back. A repeated id runs twice; for DeleteUsers the second run returns
                    // nothing.
                    result.AddRange(db.SelectMultiple(sql, new[] { db.CreateParameter("userId", userId) }, ReadBaseInfo));
                }
                // Commit is reached only after every id has succeeded, so nothing is committed
                // when one of them fails.
                db.Commit();
            }
            return result;
        }

        private static UserBaseInfo ReadBaseInfo(IDataReader reader)
        {
            return new UserBaseInfo { UserId = Convert.ToInt32(reader["user_id"]), Login = reader["login"] as string };
        }

        private static User ReadUser(IDataReader reader)
        {
            return new User
            {
                UserId = Convert.ToInt32(reader["user_id"]),
                Login = reader["login"] as string,
                Role = (UserRoles)Convert.ToInt32(reader["role"]),
                IsLocked = Convert.ToInt32(reader["is_locked"]) != 0
            };
        }
    }
}
