/*
 * Turns a reply that holds login records into a list of Login objects. The base constructor gets
 * the JSON string first. This constructor then starts an empty list and, when JsonObjectModel is
 * set, adds one Login for each element of the logins array. Any exception during that walk goes to
 * ParseException, and the logins added before it stay in the list.
 */
using System;
using System.Collections.Generic;
using RendaRa.Model;
using Windows.Data.Json;

namespace RendaRa.LoginModels
{
    internal class JLoginList : JBaseModel
    {
        private List<Login> loginList;

        /// <summary>
        /// JModel: Login – Login syslog 数据结构
        /// 登录记录列表 
        /// </summary>
        public List<Login> GetLogins()
        {
            return loginList;
        }

        /// <summary>
        /// Replaces the list reference. Code that still holds the old list does not see the new
        /// one.
        /// </summary>
        public void SetLogins(List<Login> value)
        {
            loginList = value;
        }


        public JLoginList(string jsonString) : base(jsonString)
        {
            // The list is created before parsing starts, so after construction GetLogins returns a
            // list even when parsing fails.
            SetLogins(new List<Login>());
            try
            {
                if (JsonObjectModel != null)
                {
                    // A missing logins key leaves the list empty and keeps the reply's code.
                    var arr = JsonObjectModel.GetNamedArray("logins", null);
                    if (arr != null)
                    {
                        foreach (var jsonValue in arr)
                        {
                            // GetObject throws for an element that is not an object. The loop then
                            // stops through the catch block.
                            var login = jsonValue.GetObject();
                            if (login != null)
                            {
                                GetLogins().Add(new Login(login));
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                ParseException(e);
            }
        }
    }
}
