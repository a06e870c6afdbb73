/*
 * Sets up OneSignal push notifications and re-raises the notification-opened callback as this
 * class's own event. It also builds form objects from a class name by reflection and shows them
 * over the app's main page. Lookups search the executing assembly, the application's assembly or a
 * DLL file under a documents folder.
 */
using System;
using OneSignalSDK.Xamarin;
using OneSignalSDK.Xamarin.Core;
using OneSignalSDK.Xamarin.Core.OneSignalSDKInternal;
using System.Reflection;
using Xamarin.Forms;
using System.IO;
using framewordv2.View;
using System.Linq;

namespace framewordv2.Module
{
    public class ThongBao
    {
        public ThongBao(string IdOneSignal)
        {
            IdOneSignal = "YOUR_ONESIGNAL_APP_ID";
            // OneSignal is set up, permission is asked for and the open handler is attached only
            // when the id is not blank.
            if(IdOneSignal.Trim() != "")
            {
                OneSignal.Default.Initialize(IdOneSignal);
                OneSignal.Default.PromptForPushNotificationsWithUserResponse();
                OneSignal.Default.NotificationOpened += OpenNotification;
            }         
        }

        // Khi có thông báo gửi tới
        public event OnThongBaoGuiToi ThongBaoGuiToi;
        private void HandleNotificationReceived(Notification notification)
        {
            // The event is raised only when it has subscribers.
            if (ThongBaoGuiToi != null) { ThongBaoGuiToi(notification); }
        }
        public delegate void OnThongBaoGuiToi(Notification notification);

        // Khi mở thông báo
        public event OnMoThongBao Mothongbao;
        private void OpenNotification(NotificationOpenedResult result)
        {
            // Passes the OneSignal open result to the subscribers of Mothongbao unchanged.
            if (Mothongbao != null) { Mothongbao(result); }
        }
        public delegate void OnMoThongBao(NotificationOpenedResult result);

        //Gọi Form Frame trong Ứng dụng
        public void CallForm(string PageName, string Cp_name,string strParameter)
        {
            // Returns without any error when the page name or procedure name is empty or no type
            // matches.
            if (string.IsNullOrEmpty(PageName)) { return; }
            if (string.IsNullOrEmpty(Cp_name)) { return; }
            object objFor = GetObjectmobiApp(PageName);
            if(objFor == null) { return; }
            // The found type must derive from RenrelorForm or this cast throws.
            RenrelorForm view = (RenrelorForm)objFor;
            view.strParameter = strParameter;
            view.cp_name = Cp_name;
            // For example, a cp_name of "Cp_Abc" gives a Procedure of "#Cp_Abc".
            view.Procedure = "#" + view.cp_name;
            // The current MainPage must be a ContentPage or this cast throws.
            view.Show((ContentPage)Application.Current.MainPage, null);
        }

        /// <summary>
        /// Checks in order: RenrelorList, matched without regard to case, then the executing
        /// assembly, then the application's assembly. It returns null when none gives an instance.
        /// </summary>
        public object GetObjectmobiApp(string className)
        {
            //Lấy 2 loại View ra khỏi thư viện luôn
            if (className.ToUpper() == "RenrelorList".ToUpper())
            {
                return new View.RenrelorList();
            }
            object objFor = GetObject(className);
            if (objFor != null) { return objFor; }
            try
            {
                // Names are compared trimmed and without regard to case, so the first type with a
                // matching simple name wins whatever its namespace. First throws when nothing
                // matches, and the catch turns that into null, as it does when the type has no
                // public parameterless constructor.
                Type ObjectType = Application.Current.GetType().Assembly.GetTypes().Where(s=> s.Name.ToLower().Trim() == className.ToLower().Trim()).First();
                if (ObjectType == null)
                {
                    return null;
                }
                return Activator.CreateInstance(ObjectType);
            }
            catch { return null; }
        }
        public object GetObjectbydllname(string className, string dllname)
        {
            try
            {       
                // Loads the assembly from the file that getPathfileDll places under the WelbeNix
                // documents folder.
                Type ObjectType = Assembly.LoadFile(getPathfileDll(dllname)).GetTypes().Where(s=> s.Name.ToLower().Trim() == className.ToLower().Trim()).First();
                if (ObjectType == null)
                {
                    return null;
                }
                return Activator.CreateInstance(ObjectType);
            }
            catch { return null; }
        }
        public object GetObject(string className)
        {
            try
            {
                // Searches only the assembly that holds this class.
                Type ObjectType = Assembly.GetExecutingAssembly().GetTypes().Where(s=> s.Name.ToLower().Trim() == className.ToLower().Trim()).First();
                if (ObjectType == null)
                {
                    return null;
                }
                return Activator.CreateInstance(ObjectType);
            }
            catch { return null; }
        }

        public string getPathfileDll(string strfilename)
        {
            // Creates the folder when it is missing but never checks that the file exists; a
            // missing DLL makes LoadFile throw, and the caller's catch returns null.
            string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "WelbeNix");
            if (!Directory.Exists(folder))
            {
                Directory.CreateDirectory(folder);
            }
            return Path.Combine(folder, strfilename);
        }
    }
}
