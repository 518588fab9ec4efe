/*
 * Message pairing a ChangeEnum value with the BindingAccountData record it refers to. Both are
 * plain get/set properties with no checks, so either can be left at its default or null by the
 * sender.
 */
using RendaRa.Data.DBModel;

namespace RendaRa.Model
{
    public class BindingAccountDataChangeMessage
    {
        private ChangeEnum changeEnum;
        public ChangeEnum ChangeEnum
        {
            get
            {
                return changeEnum;
            }
            set
            {
                changeEnum = value;
            }
        }
        private RendaRa.Data.DBModel.BindingAccountData bindingAccountData;
        public RendaRa.Data.DBModel.BindingAccountData BindingAccountData
        {
            get
            {
                return bindingAccountData;
            }
            set
            {
                bindingAccountData = value;
            }
        }
    }
}
