/*
 * Declares callbacks for InControl devices being attached or detached, each taking the affected
 * InputDevice.
 */
using InControl;
using UnityEngine;

public interface IControllerListener
{

    void OnDeviceAttached(InputDevice _device);

    void OnDeviceDetached(InputDevice _device);


}
