/*
 * Starts Unity crash reporting in Awake, tagging reports with version 0.18.
 */
using UnityEngine;
using UnityEngine.CrashLog;
public class CrashManager : MonoBehaviour
{

	void Awake ()
    {
        CrashReporting.Init("YOUR_CRASH_REPORTING_APP_ID", "0.18", string.Empty);
    }
}
