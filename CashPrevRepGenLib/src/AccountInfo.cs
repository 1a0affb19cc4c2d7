/*
 * Holds one account as a CSLA business object: a checked flag, an inactive flag, an id, a name, a
 * parent code, a code, a type and a collection of nested accounts. Values go through CSLA's
 * registered-property storage, so setters feed its change tracking. Instances come only from the
 * factory method or from deserialization, and both paths clear the dirty state. As a result, a
 * freshly built or transferred object doesn't report itself as modified.
 */
using System;
using System.ComponentModel;

using Csla;
using Csla.Data;

namespace CashPrevRepGenLib
{
    [Serializable()]
    public class AccountInfo : BusinessBase<AccountInfo>
    {
		#region Business Properties and Methods

		/// <summary>
		/// Starts as false, so a new account is unchecked until a caller sets it.
		/// </summary>
		public static readonly PropertyInfo<bool> IsCheckedProperty =
			RegisterProperty<bool>(new PropertyInfo<bool>("IsChecked", "Checada", false));
		public bool IsChecked
		{
			get { return GetProperty<bool>(IsCheckedProperty); }
			set { SetProperty<bool>(IsCheckedProperty, value); }
		}

		public static readonly PropertyInfo<bool> InativaProperty =
			RegisterProperty<bool>(new PropertyInfo<bool>("Inativa", "Inativa", false));
		public bool Inativa
		{
			get { return GetProperty<bool>(InativaProperty); }
			set { SetProperty<bool>(InativaProperty, value); }
		}

		public static readonly PropertyInfo<int> IdProperty =
			RegisterProperty<int>(new PropertyInfo<int>("Id", "Id"));
		/// <summary>
		/// Marks Id as the primary key and as an identity column for data-bound controls.
		/// </summary>
		[System.ComponentModel.DataObjectField(true, true)]
		public int Id
		{
			get { return GetProperty<int>(IdProperty); }
			set { SetProperty<int>(IdProperty, value); }
		}

		public static readonly PropertyInfo<string> AccountNameProperty =
			RegisterProperty<string>(new PropertyInfo<string>("AccountName", "Conta"));
		public string AccountName
		{
			get { return GetProperty<string>(AccountNameProperty); }
			set { SetProperty<string>(AccountNameProperty, value); }
		}

		public static readonly PropertyInfo<string> CodPaiProperty =
			RegisterProperty<string>(new PropertyInfo<string>("CodPai", "Código pai"));
		public string CodPai
		{
			get { return GetProperty<string>(CodPaiProperty); }
			set { SetProperty<string>(CodPaiProperty, value); }
		}

		public static readonly PropertyInfo<string> CodigoProperty =
			RegisterProperty<string>(new PropertyInfo<string>("Codigo", "Código"));
		public string Codigo
		{
			get { return GetProperty<string>(CodigoProperty); }
			set { SetProperty<string>(CodigoProperty, value); }
		}

		public static readonly PropertyInfo<AccountTypes> AccountTypeProperty =
			RegisterProperty<AccountTypes>(new PropertyInfo<AccountTypes>("AccountType", "Tipo conta"));
		public AccountTypes AccountType
		{
			get { return GetProperty<AccountTypes>(AccountTypeProperty); }
			set { SetProperty<AccountTypes>(AccountTypeProperty, value); }
		}

		/// <summary>
		/// Registered as a child relationship, so CSLA treats the nested collection as part of this
		/// object's own state.
		/// </summary>
		public static readonly PropertyInfo<colAccountInfo> ChildrenProperty =
			RegisterProperty<colAccountInfo>(new PropertyInfo<colAccountInfo>("Children", "Itens filhos", RelationshipTypes.Child));
		public colAccountInfo Children
		{
			get { return GetProperty<colAccountInfo>(ChildrenProperty); }
			set { SetProperty<colAccountInfo>(ChildrenProperty, value); }
		}

		#endregion

		#region Factory Methods
		public static AccountInfo NewAccountInfo()
        {
            // Created through the data portal's child path, so it is marked as a child object
            // rather than a root that could be saved on its own.
            var retorno = DataPortal.CreateChild<AccountInfo>("");
            // Clears the dirty flag from creation, so an untouched new account doesn't look
            // edited.
            retorno.MarkMeClean();
            return retorno;
        }

        /// <summary>
        /// Private, so callers must use NewAccountInfo instead of constructing the object directly.
        /// </summary>
        private AccountInfo()
        {
        }

        #endregion

		#region Data Access
		protected override void OnDeserialized(System.Runtime.Serialization.StreamingContext context)
        {
            base.OnDeserialized(context);
            // Marking clean after the base restores state keeps a copied or transferred object
            // from counting as changed.
            MarkClean();
        }

		/// <summary>
		/// Forces this instance to be considered new upon next save.
		/// </summary>
		public void MarkMeNew()
		{
			MarkNew();
		}

		/// <summary>
		/// Forces this instance to be considered old upon next save.
		/// </summary>
		public void MarkMeOld()
		{
			MarkOld();
		}

		/// <summary>
		/// Forces this instance to be considered clean.
		/// </summary>
		public void MarkMeClean()
		{
			MarkClean();
		}

		/// <summary>
		/// Gives CSLA the Id as this object's identity.
		/// </summary>
		public override object GetIdValue()
		{
			return Id;
		}
		#endregion // Data Access
	}
}
