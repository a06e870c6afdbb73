/*
 * Static slots for shared datasets, each starting as null until something assigns it.
 */
namespace framewordv2.Module
{
    public static class RenrelorConfig
    {
        public static RenrelorDataSet dsData_CRQLKHTN = null;
        public static RenrelorDataSet dsData_PBG = null;
        public static RenrelorDataSet dsData_HDX = null;
        public static RenrelorDataSet dsData_DmDLHen_CVDV = null;
        public static RenrelorDataSet dsData_CRKHTien_TiemNang = null;
        public static RenrelorDataSet dsData_PTV = null;
    }
}
