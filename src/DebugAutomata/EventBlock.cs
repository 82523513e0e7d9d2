/*
 * Serializable data types describing one event: its trigger type, a target name, a function name
 * and a command, plus boot and home trigger settings that each carry a transit mode and an
 * interval. Both trigger objects are created with the block, so neither is null after
 * construction.
 */
using UnityEngine;
using System;

namespace DebugAutomata
{
    [Serializable]
    public class EventBlock {
        public TriggerType triggerType;
        public string targetName;
        public string functionName;
        public Command command;
        public EventTriggerBoot triggerOnBoot = new EventTriggerBoot();
        public EventTriggerHome triggerOnHome = new EventTriggerHome();
    }
    
    [Serializable]
    public class EventTriggerBoot {
        public BootManager.BootTransitMode transitMode;
        public int interval;
    }

    [Serializable]
    public class EventTriggerHome {
        public TransitMode transitMode;
        public int interval;
    }

}
