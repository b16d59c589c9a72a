/*
 * Wraps a native audio capture device handle from BroadcastDll. Activate opens a device by name,
 * and sinks can be added and removed while the handle is nonzero. Shutdown raises
 * MicrophoneWillShutdown on the UI dispatcher before deactivating the device and zeroing the
 * handle. After that, sink calls do nothing and AddSink returns 0.
 */
using System;
using System.Windows;

namespace caffeine
{
	public class Microphone : Device
	{
		public delegate void MicrophoneEventDelegate(Microphone mic);
		public event MicrophoneEventDelegate MicrophoneWillShutdown;
		/// <summary>
		/// This event is static, unlike MicrophoneWillShutdown, so listeners hear about every newly
		/// activated microphone without holding an instance.
		/// </summary>
		public static event MicrophoneEventDelegate MicrophoneDidActivate;

		static public Microphone Activate(string microphoneName)
		{
			// A null name or the no-microphone placeholder has nothing to open. A zero handle from
			// the native call also gives null, so callers must check the result.
			if ((microphoneName == null) || (microphoneName == AudioVisualDevices.NoMicrophoneSelected)) { 
				return null;
			}

			IntPtr handle = BroadcastDll.BroadcastActivateAudioCaptureDeviceNamed(microphoneName);
			if (handle == IntPtr.Zero)
			{
				return null;
			}

			return new Microphone(microphoneName, handle);
		}

		Microphone(string name, IntPtr handle) : base(name, name)
		{
			_Handle = handle;
			// BeginInvoke queues the event on the UI dispatcher, so handlers do not run inside
			// this constructor.
			Application.Current.Dispatcher.BeginInvoke((Action) (() => { MicrophoneDidActivate?.Invoke(this); }));
		}

		public override void Shutdown()
		{
			if (_Handle != IntPtr.Zero)
			{
				// Invoke blocks until the handlers finish, so they can still use the device before
				// it is deactivated. The zero check makes a second Shutdown a no-op.
				Application.Current.Dispatcher.Invoke((Action) (() => { MicrophoneWillShutdown?.Invoke(this); }));
				BroadcastDll.BroadcastDeactivateAudioCaptureDevice(_Handle);
				_Handle = IntPtr.Zero;
			}
		}

		public uint AddSink(BroadcastDll.BroadcastAudioSink sink)
		{
			return AddSink(sink, IntPtr.Zero);
		}

		public uint AddSink(BroadcastDll.BroadcastAudioSink sink, IntPtr context)
		{
			if (_Handle == IntPtr.Zero)
			{
				// 0 is the failure value for a sink ID.
				return 0;
			}

			return BroadcastDll.BroadcastAddSinkToAudioCaptureDevice(_Handle, sink, context);
		}

		public uint AddSink(IntPtr sink, IntPtr context)
		{
			if (_Handle == IntPtr.Zero)
			{
				return 0;
			}

			return BroadcastDll.BroadcastAddSinkToAudioCaptureDevice(_Handle, sink, context);
		}

		/// <summary>
		/// After shutdown the native device is already released, so removal is silently skipped.
		/// </summary>
		public void RemoveSink(uint sinkID)
		{
			if (_Handle == IntPtr.Zero)
			{
				return;
			}
			BroadcastDll.BroadcastRemoveSinkFromAudioCaptureDevice(_Handle, sinkID);
		}
	}
}
