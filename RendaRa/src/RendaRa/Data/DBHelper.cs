/*
 * Keeps one in-memory list per record type. The list is loaded from a file named after the type on
 * first use, and the whole file is rewritten after each save or delete. The data methods load the
 * list before touching it and match items by their string Id.
 */
#pragma warning disable 108

// System
using System.Linq;
using System.Threading.Tasks;
using System.Collections.ObjectModel;
using System.Collections.Generic;

using RendaRa.Data.DBModel;

namespace RendaRa.Data
{
	public class DBHelper<T>
		where T : BaseData
	{
		#region Define

		/// <summary>
		/// Each closed type T has its own instance, because static fields are separate per generic
		/// instantiation.
		/// </summary>
		static DBHelper<T> _current;

		public ObservableCollection<T> DataList;
		private readonly string _saveFile;

		#endregion

		#region Var

		public static DBHelper<T> Current
		{
			get
			{
				if (_current == null)
				{
					_current = new DBHelper<T>();
				}

				return _current;
			}
		}

		#endregion

		#region Constructor

		private DBHelper()
		{
			// For example, T = BindingAccountData gives BindingAccountData.diblu.
			_saveFile = typeof(T).Name + ".diblu";
		}

		#endregion

		#region Private方法

		private async Task LoadData()
		{
			// The file is read only on the first call; later calls reuse the in-memory list.
			if (DataList == null)
			{
				this.DataList = await StorageFileHelper.ReadAsync<ObservableCollection<T>>(this._saveFile);

				// A missing or malformed file yields an empty list, so DataList is never null
				// after loading.
				if (DataList == null)
				{
					DataList = new ObservableCollection<T>();
				}
				else
				{
					DataList = new ObservableCollection<T>(DataList);
				}
			}
		}

		#endregion

		#region public方法

		public async Task<ObservableCollection<T>> GetDataList()
		{
			await LoadData();

			return DataList;
		}

		public async Task<T> GetItem(System.Func<T, bool> predicate)
		{
			await LoadData();
			var acc = DataList.Where(predicate).FirstOrDefault<T>();

			return acc;
		}

		public async Task SaveItem(T item)
		{
			await LoadData();

			// An item without an Id gets a new GUID string, so its first save appends it.
			if (item.Id == null || item.Id == "")
			{
				item.Id = System.Guid.NewGuid().ToString();
			}

			var select = DataList.Where(i => i.Id == item.Id).FirstOrDefault();

			if (select == null)
			{
				DataList.Add(item);
			}
			else
			{
				DataList[DataList.IndexOf(select)] = item;
			}

			await SaveAll();
		}

		public async Task DeleteItem(T item)
		{
			if (item != null)
			{
				await LoadData();

				// Items match by Id, not by reference, and nothing is written when no item
				// matches.
				var select = DataList.Where(i => i.Id == item.Id).FirstOrDefault();

				if (select != null)
				{
					DataList.Remove(select);
					await SaveAll();
				}
			}
		}

		public async Task SaveAll()
		{
			// Writes the whole list without loading it first, so it relies on an earlier load
			// having set DataList.
			await StorageFileHelper.WriteAsync(this.DataList, _saveFile);
		}

		#endregion
	}
}
