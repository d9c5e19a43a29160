/*
 * Reads all users from the data layer, or hands a whole list of users back to be stored.
 */
using System.Collections.Generic;
using DomainEntities;
using DaMetDac;

namespace BoMetDac
{
    public static class BoUser
    {
        public static List<User> GetAll()
        {
            return DaUser.GetAll();
        }

        public static void SetAll(List<User> userList)
        {
            DaUser.SetAll(userList);
        }
    }
}
