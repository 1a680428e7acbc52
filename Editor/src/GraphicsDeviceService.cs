using System;
using System.Diagnostics.CodeAnalysis;
using System.Threading;
using Microsoft.Xna.Framework.Graphics;

namespace Editor
{
	/// <summary>
	/// Helper class responsible for creating and managing the GraphicsDevice.
	/// All GraphicsDeviceControl instances share the same GraphicsDeviceService,
	/// so even though there can be many controls, there will only ever be a single
	/// underlying GraphicsDevice. This implements the standard IGraphicsDeviceService
	/// interface, which provides notification events for when the device is reset
	/// or disposed.
	/// </summary>
	class GraphicsDeviceService : IGraphicsDeviceService
	{
		#region Singleton implementation

		/// <summary>
		/// Singleton instance.
		/// </summary>
		static GraphicsDeviceService singletonInstance;

		/// <summary>
		/// Keeps track of how many controls are sharing the singletonInstance.
		/// </summary>
		static int referenceCount;

		/// <summary>
		/// Constructor is private, because this is a singleton class:
		/// client controls should use the public AddRef method instead.
		/// </summary>
		GraphicsDeviceService(IntPtr windowHandle, int width, int height)
		{
			parameters = new PresentationParameters();

			// A back buffer of at least 1x1 is kept, since a zero-sized control would otherwise
			// give an invalid size.
			parameters.BackBufferWidth = Math.Max(width, 1);
			parameters.BackBufferHeight = Math.Max(height, 1);
            parameters.BackBufferFormat = SurfaceFormat.Color;
			parameters.DepthStencilFormat = DepthFormat.Depth24;
			parameters.DeviceWindowHandle = windowHandle;
			parameters.PresentationInterval = PresentInterval.Immediate;
			parameters.IsFullScreen = false;

			// The Reach profile is used for the single device shared by every control.
			graphicsDevice = new GraphicsDevice(GraphicsAdapter.DefaultAdapter, GraphicsProfile.Reach, parameters);
		}

		/// <summary>
		/// Gets a reference to the singleton instance.
		/// </summary>
		public static GraphicsDeviceService AddRef(IntPtr windowHandle,
												   int width, int height)
		{
			// Increment the "how many controls sharing the device" reference count.
			if (Interlocked.Increment(ref referenceCount) == 1)
			{
				// If this is the first control to start using the
				// device, we must create the singleton instance.
				singletonInstance = new GraphicsDeviceService(windowHandle, width, height);
			}

			// Later callers get the existing instance; their window handle and size are ignored.
			return singletonInstance;
		}

		/// <summary>
		/// Releases a reference to the singleton instance.
		/// </summary>
		public void Release(bool disposing)
		{
			// Decrement the "how many controls sharing the device" reference count.
			if (Interlocked.Decrement(ref referenceCount) == 0)
			{
				// If this is the last control to finish using the
				// device, we should dispose the singleton instance.
				if (disposing)
				{
					// Listeners hear of the disposal before the device is released so they can
					// free their resources.
					if (DeviceDisposing != null)
						DeviceDisposing(this, EventArgs.Empty);

					graphicsDevice.Dispose();
				}

				// Cleared even when not disposing, so the property returns null after the last
				// release.
				graphicsDevice = null;
			}
		}

		/// <summary>
		/// Resets the graphics device to whatever is the appropriate
		/// size after a control resize operation.
		/// </summary>
		public void ResetDevice(int width, int height)
		{
			if (DeviceResetting != null)
				DeviceResetting(this, EventArgs.Empty);

			// The back buffer only grows: taking the larger size lets a smaller control reuse the
			// existing buffer.
			parameters.BackBufferWidth = Math.Max(parameters.BackBufferWidth, width);
			parameters.BackBufferHeight = Math.Max(parameters.BackBufferHeight, height);

			graphicsDevice.Reset(parameters);

			if (DeviceReset != null)
				DeviceReset(this, EventArgs.Empty);
		}

		#endregion

		/// <summary>
		/// The shared graphics device.
		/// </summary>
		GraphicsDevice graphicsDevice;

		/// <summary>
		/// Store the current device settings.
		/// </summary>
		PresentationParameters parameters;


		/// <summary>
		/// Gets the current graphics device.
		/// </summary>
		public GraphicsDevice GraphicsDevice
		{
			get { return graphicsDevice; }
		}

		/// <summary>
		/// Event fires when the GraphicsDevice is created for the first time.
		/// </summary>
		public event EventHandler<EventArgs> DeviceCreated;

		/// <summary>
		/// Event fires when the GraphicsDevice is about to be disposed.
		/// </summary>
		public event EventHandler<EventArgs> DeviceDisposing;

		/// <summary>
		/// Event fires after the GraphicsDevice has been reset to the appropriate size.
		/// </summary>
		public event EventHandler<EventArgs> DeviceReset;

		/// <summary>
		/// Event fires before the GraphicsDevice is reset to a different size.
		/// </summary>
		public event EventHandler<EventArgs> DeviceResetting;
	}
}
