/*
 * Creates four OuyaEverywhereDevice slots once, then on each update compares each device's
 * IsConnected flag with the last value seen. It attaches a device to InputManager when it becomes
 * connected and detaches it when it disconnects.
 */
using UnityEngine;

namespace InControl
{
	public class OuyaEverywhereDeviceManager : InputDeviceManager
	{
		bool[] deviceConnected = new bool[4];


		public OuyaEverywhereDeviceManager()
		{
			for (int i = 0; i < 4; i++)
			{
				devices.Add(new OuyaEverywhereDevice(i));
			}
		}


		public override void Update( ulong updateTick, float deltaTime )
		{
			for (int i = 0; i < 4; i++)
			{
				var device = devices[i] as OuyaEverywhereDevice;

				if (device.IsConnected != deviceConnected[i])
				{
					if (device.IsConnected)
					{
						// BeforeAttach runs ahead of AttachDevice, so the device is prepared
						// before InputManager receives it.
						device.BeforeAttach();
						InputManager.AttachDevice( device );
					}
					else
					{
						InputManager.DetachDevice( device );
					}

					// Storing the new state makes each attach or detach happen once per change,
					// not on every frame.
					deviceConnected[i] = device.IsConnected;
				}
			}
		}


		public static new void Enable()
		{
			// This method exists purely to ensure the enclosing class is loaded.
		}
	}
}
