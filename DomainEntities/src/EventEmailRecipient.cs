/*
 * Pairs one mail address with a list of event types and converts that list to and from one
 * semicolon-separated string. ToString shows only the address.
 */
using System;
using System.Collections.Generic;
using System.Net.Mail;

namespace DomainEntities
{
    public class EventEmailRecipient
    {
        private MailAddress _address;

        public MailAddress Address
        {
            get { return _address; }
            set { _address = value; }
        }

        List<string> _eventTypes = new List<string>();

        public List<string> EventTypes
        {
            get { return _eventTypes; }
            set { _eventTypes = value; }
        }
      
      /// <summary>
      /// Joins the types with ';'; ["A","B"] gives "A;B", and an empty list gives an empty string.
      /// </summary>
      public string GetEventTypeString()
      {
        try
        {
          return String.Join(";", _eventTypes.ToArray());
        }
        catch
        {
          throw;
        }
      }
      /// <summary>
      /// Replaces the list with the pieces between ';' characters; "A;B" gives ["A","B"], an empty
      /// string gives one empty entry, and null throws.
      /// </summary>
      public void SetEventTypesFromString(string evTypeString)
      {
        try
        {
          string input = evTypeString;
          char[] splitters = {';'};
          string[] evTypes = input.Split(splitters);
          _eventTypes = new List<string>(evTypes);
        }
        catch
        {
          throw;
        }
      }
      public override string ToString()
      {
        return _address.ToString();
      }
    }
}
