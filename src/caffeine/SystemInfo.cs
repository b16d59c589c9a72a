/*
 * Collects hardware details through WMI queries and the screen list, storing them in dictionaries
 * under fixed upper-case keys. The results are sent in three ways: as an uploaded hardware report,
 * as an encoder-selection request whose reply is returned, and as a software report. For the
 * software report, msinfo32 writes a temp file, and that file is uploaded once the process exits.
 * Reading CPU data also records the clock speed in DetectedClockSpeed. Two static events mark the
 * start and the end of the msinfo32 run.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Management;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;
using System.Windows.Forms;

using System.Net.Http;

namespace caffeine
{
    internal class SystemInfo
    {
        /// <summary>
        /// Raised before msinfo32 is launched and after its output has been handled, whether or not
        /// the upload worked; both events get a new object as sender and empty arguments.
        /// </summary>
        public static event EventHandler SystemInformationReportStarting;
        public static event EventHandler SystemInformationReportComplete;

        /// <summary>
        /// Name of the msinfo32 output file in the user temp folder, used both when launching the
        /// report and when reading it back on exit.
        /// </summary>
        const string kSystemInfoFilename = "SystemInformation.txt";

        /// <summary>
        /// Holds 2000 until _CPU parses a numeric CurrentClockSpeed and then keeps that value, e.g.
        /// "3600" becomes 3600.
        /// </summary>
        public static int DetectedClockSpeed { get; private set; } = 2000;

        /// <summary>
        /// Keys for the per-device dictionaries built by the WMI helpers; the GPU name and driver
        /// keys are read back in GetEncoderSettings.
        /// </summary>
        const string kGPUName = "GPU_NAME";
        const string kGPUMemory = "GPU_MEMORY_BYTES";
        const string kGPUDriverVersion = "GPU_DRIVER_VERSION";

        const string kDisplayname = "DISPLAY_NAME";
        const string kDisplayResolutionX = "DISPLAY_HORIZONTAL_RESOLUTION";
        const string kDisplayResolutionY = "DISPLAY_VERTICAL_RESOLUTION";

        const string kCPUName = "CPU_NAME";
        const string kCPUNOC = "CPU_CORES";
        const string kCPUNOLP = "CPU_LOGICAL_PROCESSORES";
        const string kCPUClockSpeed = "CPU_CLOCK_SPEED";

        const string kOSName = "OS_NAME";
        const string kOSVersion = "OS_VERSION";

        const string kMemCapacity = "MEM_CAPACITY_BYTES";
        const string kMemSpeed = "MEM_SPEED";
        const string kMemWidth = "MEM_WIDTH_BITS";

        const string kSoftwareModules = "SOFTWARE_MODULES";

        const string kEncoderTypeKey = "encoder_type";

        /// <summary>
        /// The DataMember names set the field names gpu_name and driver_version used when the
        /// object is serialized.
        /// </summary>
        [DataContract]
        class GpuInfo
        {
            [DataMember(Name = "gpu_name")]
            public string gpuName;

            [DataMember(Name = "driver_version")]
            public string driverVersion;
        }
        
        /// <summary>
        /// Request body for encoder selection: the user id, a UTC date string, one GpuInfo per
        /// video controller, and the CPU dictionary from _CPU.
        /// </summary>
        [DataContract]
        class UserPcInfo
        {
            [DataMember(Name = "caid")]
            public string caid;
            
            [DataMember(Name = "date")]
            public string date;
            
            [DataMember(Name = "gpu_info")]
            public List<GpuInfo> gpuInfo;
            
            [DataMember(Name = "cpu_info")]
            public Dictionary<string, string> cpuInfo;
        }

        /// <summary>
        /// Being async void, this method cannot be awaited by callers, so every failure, including
        /// a WMI query error in the helpers, is caught below and only logged.
        /// </summary>
        public static async void GatherSystemDataAsync()
        {
            try
            {
                // Gather caid, time, and system info (gpu, cpu, ram, os)
                string caid = CaffeineUser.User.caid;
                // One UTC timestamp feeds both the Date field and the upload key, so the two
                // match.
                var now = DateTime.UtcNow;
                string date = DateUtilities.AWSSafeDateString(now);

                List<Dictionary<string, string>> memoryInfo = _Memory();
                Dictionary<string, string> cpuInfo = _CPU();
                Dictionary<string, string> osInfo = _OS();
                List<Dictionary<string, string>> gpuInfo = _GPUS();
                List<Dictionary<string, string>> displayInfo = _Displays();

                SystemInfoData systemInfoData = new SystemInfoData();

                systemInfoData.CAID = caid;
                systemInfoData.Date = date;

                systemInfoData.Memory = memoryInfo;
                systemInfoData.CPU = cpuInfo;
                systemInfoData.OS = osInfo;
                systemInfoData.GPU = gpuInfo;
                systemInfoData.Displays = displayInfo;

                // Uploaded under the hardware_report category with a key made from that prefix
                // plus the same date string.
                await FileUpload.UploadDataContractObject("hardware_report", "hardware_report_" + DateUtilities.AWSSafeDateString(now), systemInfoData);
            }
            catch (Exception e)
            {
                Log.Error($"Failed to upload system data [{e.Message}]");
            }
        }

        // -> [[gpuName, driverVersion]]
        public static async Task<EncoderSetting> GetEncoderSettings()
        {
            // The result stays null when there is no GPU, when the response is not a success, or
            // when anything throws, so callers must handle null.
            EncoderSetting result = null;
            try
            {
                List<Dictionary<string, string>> gpus = _GPUS();
                // With no video controller, no request is made at all.
                if (gpus.Count >= 1)
                {
                    using (HttpClient client = HttpUtilities.GetAuthorizedHttpClient())
                    {
                        var endpoint = AppConfig.SharedInstance.URLForKey("EncoderSelection");

                        var info = new UserPcInfo();

                        var gpuInfo = new List<GpuInfo>();
                        
                        var now = DateTime.UtcNow;
                        info.caid = CaffeineUser.User.caid;
                        info.date = DateUtilities.AWSSafeDateString(now);

                        info.cpuInfo = _CPU(); 
                        
                        foreach (Dictionary<string,string> gpu in gpus )
                        {
                            var stats = new GpuInfo();

                            // Every dictionary from _GPUS contains both keys, so the indexer does
                            // not throw; a value may still be null when WMI reported none.
                            stats.gpuName = gpu[kGPUName];
                            stats.driverVersion = gpu[kGPUDriverVersion];

                            gpuInfo.Add(stats);
                        }

                        info.gpuInfo = gpuInfo;

                        var content = HttpUtilities.SerializeObject(info);

                        var res = await client.PostAsync(endpoint, content);
                        // Only a success status is deserialized into an EncoderSetting; any other
                        // response leaves the result null and is not logged.
                        if (res.IsSuccessStatusCode)
                        {
                            result = await HttpUtilities.DeserializeResponseContent<EncoderSetting>(res);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Log.Error($"Encoder Selection Request caught exception: {e}");                
            }
            return result;
        }

        /// <summary>
        /// Runs one WMI query over Win32_VideoController and returns one dictionary per adapter
        /// holding the name, adapter RAM and driver version as strings; a missing property value
        /// becomes a null entry.
        /// </summary>
        static List<Dictionary<string, string>> _GPUS()
        {
            List<Dictionary<string, string>> results = new List<Dictionary<string, string>>();

            using (var searcher = new ManagementObjectSearcher("SELECT Description, AdapterRam, DriverVersion FROM Win32_VideoController"))  //$NON-NLS-1$
            {
                foreach(var item in searcher.Get())
                {
                    Dictionary<string,string> result = new Dictionary<string, string>();
                    result[kGPUName] = item.Properties["Description"].Value?.ToString();
                    result[kGPUMemory] = item.Properties["AdapterRam"].Value?.ToString();
                    result[kGPUDriverVersion] = item.Properties["DriverVersion"].Value?.ToString();
                    results.Add(result);
                }
            }
            return results;
        }

        /// <summary>
        /// Builds one dictionary per screen with its device name and bounds size, e.g. a 1920x1080
        /// monitor gives "1920" and "1080".
        /// </summary>
        static List<Dictionary<string, string>> _Displays()
        {
            List<Dictionary<string, string>> results = new List<Dictionary<string, string>>();

            foreach (var s in Screen.AllScreens)
            {
                var result = new Dictionary<string, string>();

                result[kDisplayname] = s.DeviceName;
                result[kDisplayResolutionX] = s.Bounds.Width.ToString();
                result[kDisplayResolutionY] = s.Bounds.Height.ToString();

                results.Add(result);
            }

            return results;
        }

        /// <summary>
        /// Returns only the first Win32_Processor row, so a machine with several sockets reports
        /// one CPU; returns null when the query yields no rows.
        /// </summary>
        static Dictionary<string, string> _CPU()
        {
            using (var searcher = new ManagementObjectSearcher("SELECT Name, NumberOfCores, NumberOfLogicalProcessors, CurrentClockSpeed FROM Win32_Processor"))  //$NON-NLS-1$
            {
                foreach (var item in searcher.Get())
                {
                    var result = new Dictionary<string, string>()
                    {
                        [kCPUName] = item.Properties["Name"].Value?.ToString(),
                        [kCPUNOC] = item.Properties["NumberOfCores"].Value?.ToString(),
                        [kCPUNOLP] = item.Properties["NumberOfLogicalProcessors"].Value?.ToString(),
                        [kCPUClockSpeed] = item.Properties["CurrentClockSpeed"].Value?.ToString(),
                    };
                    // TryParse overwrites the initial 2000 either way; DetectedClockSpeed changes
                    // only on a successful parse, so a null or non-numeric speed leaves the
                    // previous value.
                    int speed = 2000;
                    if (int.TryParse(result[kCPUClockSpeed], out speed))
                    {
                        DetectedClockSpeed = speed;
                    }
                    return result;
                }
            }
            return null;
        }

        /// <summary>
        /// Like _CPU, this takes the first operating-system row with its caption and version, or
        /// returns null when there is none.
        /// </summary>
        static Dictionary<string, string> _OS()
        {
            using (var searcher = new ManagementObjectSearcher("SELECT Caption, Version FROM Win32_OperatingSystem"))  //$NON-NLS-1$
            {
                foreach (var item in searcher.Get())
                {
                    var result = new Dictionary<string, string>()
                    {
                        [kOSName] = item.Properties["Caption"].Value?.ToString(),
                        [kOSVersion] = item.Properties["Version"].Value?.ToString(),
                    };
                    return result;
                }
            }
            return null;
        }

        /// <summary>
        /// Builds one dictionary per installed memory module with its capacity, speed and data
        /// width; the list is empty when WMI returns no modules.
        /// </summary>
        static List<Dictionary<string, string>> _Memory()
        {
            List<Dictionary<string, string>> results = new List<Dictionary<string, string>>();

            using (var searcher = new ManagementObjectSearcher("SELECT Capacity, Speed, DataWidth FROM Win32_PhysicalMemory"))  //$NON-NLS-1$
            {
                foreach(var item in searcher.Get())
                {
                    var result = new Dictionary<string, string>()
                    {
                        [kMemCapacity] = item.Properties["Capacity"].Value?.ToString(),
                        [kMemSpeed] = item.Properties["Speed"].Value?.ToString(),
                        [kMemWidth] = item.Properties["DataWidth"].Value?.ToString()
                    };

                    results.Add(result);
                }
            }
            return results;
        }

        /// <summary>
        /// Starts msinfo32 and returns without waiting for it; Process_Exited uploads the report
        /// later, while the user's text is posted separately at the same time.
        /// </summary>
        public static void InitiateSoftwareReport(string whatHappened)
        {
            SystemInformationReportStarting?.Invoke(new object(), EventArgs.Empty);

            // EnableRaisingEvents is needed for Exited to fire, and the quotes around the temp
            // path keep a path with spaces as one argument.
            var proc = new Process()
            {
                EnableRaisingEvents = true,
                StartInfo =
                {
                    UseShellExecute = false,
                    FileName = "msinfo32.exe",
                    CreateNoWindow = true,
                    Arguments = "/report \"" + Path.Combine(Path.GetTempPath(), kSystemInfoFilename) + '"', //$NON-NLS-1$ //$NON-NLS-2$
                    WorkingDirectory = App.LogDirectory
                }
            };

            // The handler is attached before Start, so it is already in place when the process
            // ends.
            proc.Exited += new EventHandler(Process_Exited);
            proc.Start();

            // Not awaited: the reason is sent no matter how msinfo32 fares, and its own errors are
            // logged inside.
            _SendReasonAsync(whatHappened);
        }

        private static async void _SendReasonAsync(string whatHappend)
        {
            // Empty or whitespace-only text sends nothing, but the system report still runs.
            if (String.IsNullOrWhiteSpace(whatHappend)) return;

            var report = new Dictionary<string, string>()
            {
                {"report", whatHappend},
                {"version", App.Version},
            };

            try
            {
                using (HttpClient client = HttpUtilities.GetAuthorizedHttpClient())
                {
                    var content = HttpUtilities.SerializeObject(report);

                    string roadhogUrl = HttpUtilities.RoadhogURL("v1", "problems");

                    var res = await client.PostAsync(roadhogUrl, content);
                    if (!res.IsSuccessStatusCode) // never try again
                    {
                        Log.Error($"Failed to transmit error report, system report may still be uplaoded {res.ReasonPhrase}");
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error($"Failed to transmit error report [{ex.Message}]");
            }
        }


        /// <summary>
        /// Runs when msinfo32 exits: uploads the output file if it exists, deletes it, and then
        /// raises SystemInformationReportComplete even if the file is missing or the upload fails.
        /// </summary>
        private static async void Process_Exited(object sender, EventArgs e)
        {
            var proc = sender as Process;
            if (proc != null) proc.Close();

            var filename = Path.Combine(Path.GetTempPath(), kSystemInfoFilename);

            try
            {
                if (File.Exists(filename))
                {
                    // FileShare.ReadWrite lets the file be opened even while another handle still
                    // has it open for writing.
                    using (FileStream stream = File.Open(filename, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                    {
                        var content = new StreamContent(stream);
                        var key = "system_report_" + DateUtilities.AWSSafeDateString(DateTime.UtcNow);
                        await FileUpload.UploadContent("system_report", key, content);
                    }
                    // Deletion happens only after the using block has closed the stream; a failed
                    // upload throws first, so the file is kept.
                    File.Delete(filename);
                }
            }
            catch (Exception ex)
            {
                Log.Error($"Failed to upload system report [{ex.Message}]");
            }

            SystemInformationReportComplete?.Invoke(new object(), EventArgs.Empty);
        }
    }
}
