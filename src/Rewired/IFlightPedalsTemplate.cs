/*
 * Exposes three axes of a flight-pedals controller template: left pedal, right pedal and slide.
 * The interface is marked obsolete, so any use of it raises a warning at build time.
 */
using System;

namespace Rewired {

    /// <summary>
    /// Controller Template which has Flight Pedals elements.
    /// </summary>
    [Obsolete("Use InputMapper.ControllerMap.Apply or use a Custom Controller Setup wizard in the Rewired Input Manager to apply a Custom Controller prepackaged with a mapping instead of using this interface.")]
    public interface IFlightPedalsTemplate : IControllerTemplate {
        IControllerTemplateAxis leftPedal { get; }
        IControllerTemplateAxis rightPedal { get; }
        IControllerTemplateAxis slide { get; }
    }
}
