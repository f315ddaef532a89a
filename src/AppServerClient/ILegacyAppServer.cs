/*
 * COM-visible contract, under a fixed interface GUID, for session calls beyond the data-provider
 * ones: choosing the server, logging in, generic and SQL requests, and program, company and
 * server-date operations.
 */
using System;
using System.Runtime.InteropServices;

namespace AppServerClient
{
    [Guid("41CF7BB8-CEC5-4C58-BA58-1349F1B6403C")]
    [ComVisible(true)]
    public interface ILegacyAppServer
    {
        /// <summary>
        /// Must be called before any other member, since the implementation builds its service
        /// channel here.
        /// </summary>
        void Set_Appserver(string pStServidor, string pStPuerto);

        int ProgramLogin(Object p_data_in,out Object p_data_out,out string p_txtError);

        int Generic(Object pDataIN, out Object pDataOUT);

        DateTime BuscarFechaServidor();

        void ActualizarSalidas(string pStCodProg);
        void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT);
        int GenerarRMT(object pDataIN);
        void AsignaEmpresa(object pDataIN);
        int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError);
    }
}
