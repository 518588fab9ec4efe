/*
 * Stored account record that DBHelper persists by Id; only the Urs, IsUseEkey and Desc setters
 * raise change notifications.
 */
namespace RendaRa.Data.DBModel
{
	public class BindingAccountData : BaseData
	{
		#region Var

		private string _urs;
		public string Urs
		{
			get { return _urs; }
			set
			{
				_urs = value;
				OnPropertyChanged("Urs");
			}
		}

		/// <summary>
		/// 本地中的Token保存
		/// </summary>
		private string _urs_token;
		/// <summary>
		/// Setting the token, the short form or the password raises no PropertyChanged, so bound
		/// views do not refresh for them.
		/// </summary>
		public string Urs_Token
		{
			get { return _urs_token; }
			set { _urs_token = value; }
		}

		private string _urs_short;
		public string Urs_Short
		{
			get { return _urs_short; }
			set { _urs_short = value; }
		}

		private string _Password;
		public string Password
		{
			get { return _Password; }
			set { _Password = value; }
		}

		private bool _isUseEkey = false;
		public bool IsUseEkey
		{
			get { return this._isUseEkey; }
			set
			{
				this._isUseEkey = value;
				OnPropertyChanged("IsUseEkey");
			}
		}

		private string _desc = "";
		public string Desc
		{
			get { return this._desc; }
			set
			{
				this._desc = value;
				OnPropertyChanged("Desc");
			}
		}

		/// <summary>
		/// Raises the Urs notification without assigning a value, so bound views re-read Urs.
		/// </summary>
		public void UrsPropertyChanged()
		{
			this.OnPropertyChanged("Urs");
		}

		#endregion
	}
}
