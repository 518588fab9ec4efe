using RendaRa.Data.DBModel;
using System.Runtime.CompilerServices;

namespace RendaRa.Model
{
    /// <summary>
    /// Carries one account record with the kind of change made to it.
    /// </summary>
    public class BindingAccountDataChangeMessage
    {
        private ChangeEnum changeEnum;
        public ChangeEnum ChangeEnum
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return changeEnum;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                changeEnum = value;
            }
        }
        private RendaRa.Data.DBModel.BindingAccountData bindingAccountData;
        public RendaRa.Data.DBModel.BindingAccountData BindingAccountData
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return bindingAccountData;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                bindingAccountData = value;
            }
        }
    }
}
