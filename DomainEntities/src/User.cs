/*
 * Holds one user's id, name, password text and a list of device ids. UserId is -1 and the name and
 * password are empty until set.
 */
using System.Collections.Generic;

namespace DomainEntities
{
  public class User
  {

    int userId = -1;

    public int UserId
    {
      get { return userId; }
      set { userId = value; }
    }
    string userName = "";

    public string UserName
    {
      get { return userName; }
      set { userName = value; }
    }
    string psswd = "";

    public string Psswd
    {
      get { return psswd; }
      set { psswd = value; }
    }
    List<int> deviceIds = new List<int>();

    public List<int> DeviceIds
    {
      get { return deviceIds; }
      set { deviceIds = value; }
    }

  }
}
