using System;
using System.Runtime.CompilerServices;

namespace NotificationEvents
{
    /// <summary>
    /// Event data that carries a name through a get and set method pair.
    /// </summary>
    internal class NameChangedEventArgs : EventArgs
    {
        private string strName;
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string GetName()
        {
            return strName;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetName(string strName)
        {
            this.strName = strName;
        }
    }
}
