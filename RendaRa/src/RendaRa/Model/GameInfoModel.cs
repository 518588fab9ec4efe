/*
 * Game entry that adds an id (Pid) and a Name to the image loading of BaseImageModel. Setting Name
 * raises PropertyChanged; setting Pid raises nothing.
 */
using RendaRa.Common;

namespace RendaRa.Model
{
    public class GameInfoModel : BaseImageModel
    {
        private string name;
        private string id;

        public string Pid
        {
            get
            {
                return id;
            }
            set
            {
                id = value;
            }
        }

        /// <summary>
        /// Lets a caller announce a Name change without assigning a new value.
        /// </summary>
        public void NamePropertyChanged()
        {
            OnPropertyChanged("Name");
        }

        public string Name
        {
            get
            {
                return name;
            }

            set
            {
                name = value;
                // Raises the change for "Name" even when the value is unchanged.
                OnPropertyChanged("Name");
            }
        }
    }
}
