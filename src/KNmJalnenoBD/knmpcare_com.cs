/*
 * Declares the COM-visible interface for the service-specific calls of KNmJalneno, with a fixed
 * Guid so COM clients can bind to it; the provider calls come from Midas.IAppServer instead.
 */
using System;
using System.ServiceModel;
using System.Runtime.InteropServices;
using KNmJalnenoBD.ServiceReference;
using KactusDiscovery;

namespace KNmJalnenoBD
{
    [ComVisible(true), Guid("097F6860-84FC-4CC8-ACA7-D09F34028A10")]
    public interface IKNmJalneno
    {
        /// <summary>
        /// Must be called first, since it builds the channel the other members use.
        /// </summary>
        void    Set_Appserver(string pStServidor, string pStPuerto);
        int     ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError);
        int     Generic(object pDataIN, out object pDataOUT);
        System.DateTime BuscarFechaServidor();
        void ActualizarSalidas(string pStCodProg);
        void  BuscarPathProgramaArreglo( object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT );
        int GenerarRMT(object pDataIN);
        void AsignaEmpresa(object pDataIN);
        int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError);
    }
}
