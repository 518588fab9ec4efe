using RendaRa.Common;
using System.Runtime.CompilerServices;

namespace RendaRa.Model
{
    /// <summary>
    /// A game entry with an id and a display name, plus a cached image from BaseImageModel.
    /// </summary>
    public class GameInfoModel : BaseImageModel
    {
        private string name;
        private string id;

        public string Pid
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return id;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                id = value;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void NamePropertyChanged()
        {
            OnPropertyChanged("Name");
        }

        public string Name
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return name;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                name = value;
                // Raises the change for "Name" even when the value is unchanged.
                OnPropertyChanged("Name");
            }
        }
    }
}
