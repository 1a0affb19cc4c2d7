/*
 * COM exposes this interface under a fixed GUID: one call passes the database and credentials,
 * another shows the generator.
 */
using System;
using System.Runtime.InteropServices;

namespace CashPrevRepGenLib
{
    [ComVisible(true)]
    [Guid("1B06BAF0-5EB0-4917-AA91-2637F119D58A")]
	public interface ICPReportGenerator 
	{
        void Show();
        void InicializarExtensao(string dbname, string idLogin, string userPsw);
	}
}
