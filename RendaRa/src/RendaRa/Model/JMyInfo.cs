/*
 * Parses the user's info reply into a list of UserInfo entries, a list of Product entries and a
 * masked mobile number. Fields are read only when JsonObjectModel exists and Code_Json equals
 * Code.Success. Otherwise both lists stay empty and the number stays null. Parsing runs in order:
 * user_info, then products, then the number. Any exception goes to ParseException, which stops the
 * later steps but keeps the results already read.
 */
using System;
using System.Collections.Generic;
using Windows.Data.Json;

namespace RendaRa.Model
{
    public class JMyInfo : JBaseModel
    {
        protected const string blurred_mobile_num = "blurred_mobile_num";
        protected const string user_info = "user_info";
        protected const string products = "products";

        public enum Code
        {
            Success = 0,
        }

        /// <summary>
        /// “123***”
        /// 脱敏过URS注册手机号
        /// </summary>
        public string Blurred_mobile_num { get; set; }

        /// <summary>
        /// Model: UserInfo
        /// 设备的 user_info in EKeyDatabase
        /// </summary>
        public List<UserInfo> UserInfos { get; set; }


        /// <summary>
        /// Model: Products
        /// 设备查询到的产品信息
        /// </summary>
        public List<Product> Products { get; set; }


        public JMyInfo(string jsonString) : base(jsonString)
        {
            // Both lists are created before the try block, so they are never null after
            // construction, even on an error or a non-success code.
            UserInfos = new List<UserInfo>();
            Products = new List<Product>();
            try
            {
                if (JsonObjectModel != null && Code_Json == (int)Code.Success)
                {
                    // Without a default value, GetNamedArray throws when user_info is absent. That
                    // skips the products step and the number, leaving Products empty and
                    // Blurred_mobile_num null.
                    var uArr = JsonObjectModel.GetNamedArray(user_info);
                    if (uArr != null)
                    {
                        foreach (var jsonValue in uArr)
                        {
                            var user = jsonValue.GetObject();
                            if (user != null)
                            {
                                UserInfos.Add(new UserInfo(user));
                            }
                        }
                    }
                    // products is also required. If it is missing, the UserInfos already read
                    // remain, but Blurred_mobile_num stays null.
                    var pArr = JsonObjectModel.GetNamedArray(products);
                    if (pArr != null)
                    {
                        foreach (var jsonValue in pArr)
                        {
                            var p = jsonValue.GetObject();
                            if (p != null)
                            {
                                Products.Add(new Product(p));
                            }
                        }
                    }
                    // A missing key gives an empty string here. This differs from the null that
                    // remains when parsing never reaches this line.
                    Blurred_mobile_num = JsonObjectModel.GetNamedString(blurred_mobile_num, "");
                }
            }
            catch (Exception e)
            {
                ParseException(e);
            }


        }
    }
}
