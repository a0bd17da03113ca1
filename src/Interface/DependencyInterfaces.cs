using System.Threading.Tasks;
using Plugin.Geolocator.Abstractions;

namespace HRMS.Interface
{
    // Services of the platform head, fetched through DependencyService.Get<T>().

    // Writes a text (a stack trace) to a log file of the device.
    public interface ISaveException
    {
        Task SaveTextAsync(string fileName, string text);
    }

    // Identity and screen size of the device.
    public interface IDevice
    {
        string GetIdentifier();
        int GetHeight();
        int GetWidth();
    }

    public interface IGetAppVersion
    {
        string GetMyAppVersion();
    }

    // The pending push notification, as "flag~appId~appType" (empty when there is none).
    public interface IGetNotificationDetail
    {
        string GetAllNotificationDetail();
    }

    public interface IInternetConnectivity
    {
        bool IsInternetConnected();
    }

    public interface IGPSConnectivity
    {
        bool CheckGPSConnection();
        Position GetCurrentPossition();
    }

    public interface IKeyboardHelper
    {
        void HideKeyboard();
    }

    // Registers the device for push notifications.
    public interface IGetTokenID
    {
        Task GetTokenID();
    }

    public interface IMoveToLocationSetting
    {
        void MoveToLocationSetting();
    }

    public interface ICloseApp
    {
        void CloseApp();
    }

    public interface IFilePicker
    {
        Task<PickedFile> PickFile();
    }

    // Downloads the bytes of an attachment.
    public interface IGetImageBytes
    {
        Task<byte[]> GetImageByte(string url);
    }

    public interface IGeoFencingService
    {
        void StartGeoFenceService();
    }

    // A file chosen with IFilePicker.
    public class PickedFile
    {
        public byte[] DataArray { get; set; }
        public string FileName { get; set; }
    }
}
