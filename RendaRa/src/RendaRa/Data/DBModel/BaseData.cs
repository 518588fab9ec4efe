/*
 * Base for stored records: it supplies the string Id that DBHelper matches on and a
 * PropertyChanged event that subclasses raise, but setting Id raises nothing.
 */
using System.ComponentModel;

namespace RendaRa.Data.DBModel
{
    public class BaseData : INotifyPropertyChanged
    {
		#region Event

		public event PropertyChangedEventHandler PropertyChanged;

		protected void OnPropertyChanged(string name)
		{
			PropertyChangedEventHandler handler = PropertyChanged;
			if (handler != null)
			{
				handler(this, new PropertyChangedEventArgs(name));
			}
		}

		#endregion

		#region Var

		private string _id;
		public string Id
		{
			get { return _id; }
			set { _id = value; }
		}

		#endregion
    }
}
