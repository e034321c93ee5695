// Stand-in for Unity's Android bridge and the device behind it, which are not on these
// machines: just the calls that read the display's metrics. The display is the Screen stand-in.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        private readonly Dictionary<string, object> fields = new Dictionary<string, object>();

        public AndroidJavaObject(string className, params object[] args)
        {
        }

        // currentActivity
        public T GetStatic<T>(string fieldName) where T : AndroidJavaObject => (T)new AndroidJavaObject(fieldName);

        // getWindowManager, getDefaultDisplay
        public T Call<T>(string methodName, params object[] args) where T : AndroidJavaObject => (T)new AndroidJavaObject(methodName);

        // getMetrics(metrics) fills the metrics from the screen.
        public void Call(string methodName, params object[] args)
        {
            AndroidJavaObject metrics = (AndroidJavaObject)args[0];
            metrics.fields["widthPixels"] = Screen.width;
            metrics.fields["heightPixels"] = Screen.height;
            metrics.fields["xdpi"] = Screen.dpi;
            metrics.fields["ydpi"] = Screen.dpi;
        }

        public T Get<T>(string fieldName) => (T)fields[fieldName];
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }
    }
}
