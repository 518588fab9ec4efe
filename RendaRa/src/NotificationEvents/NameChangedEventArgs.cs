/*
 * Event data carrying one name string, written with SetName and read with GetName; it starts as
 * null.
 */
using System;

namespace NotificationEvents
{
    internal class NameChangedEventArgs : EventArgs
    {
        private string strName;
        public string GetName()
        {
            return strName;
        }
        public void SetName(string strName)
        {
            this.strName = strName;
        }
    }
}
