using System;
using System.Linq.Expressions;
using System.Xaml;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using dao;

namespace MineRex
{
	#region General


	public delegate bool Func();

	internal enum Overrides
	{
		CslaAuthentication,
		CslaDataPortalProxy,
		CslaDataPortalUrl,
		CslaAuthorizationProvider,
		CslaDataPortalExceptionInspector,
		CslaAutoCloneOnUpdate,
		CslaIsInRoleProvider,
		CslaSerializationFormatter,
		CslaPropertyChangedMode,
		CslaPropertyInfoFactory,
		DatabaseServerAddress,
		ServerDatabaseName,
		DatabaseServerUserId,
		DatabaseServerPassword,
		DatabaseType,
		DatabaseName,
		AccessPassword,
		dbProvider,
		CslaPrincipalCacheSize,
		CslaUseBinaryXml,
		Access2007,
		Access2000,
		MySQL,
		PostgreSQL,
		Port,
	}

	/// <summary>
	/// ISO 4217 codes of the currencies a currency converter is asked about.
	/// </summary>
	public enum CurrencyCodes
	{
		BRL,
		USD,
		EUR,
	}


	#endregion

	#region Interfaces

	public interface ICurrencyConverter
	{
		double GetRate(CurrencyCodes fromCode, CurrencyCodes toCode, DateTime asOn);
		double GetRate(string fromCode, string toCode, DateTime asOn);
	}

	public interface IGetPropertyFriendlyName
	{
		String GetPropertyFriendlyName(String PropertyName);
	}

	public interface ILockWindowUpdate
	{
		event EventHandler LockWindowUpdate;
		event EventHandler UnlockWindowUpdate;
	}
	#endregion
}
