/*
 * Applies a block request in one of two ways, chosen by the settings' blockType. IgnitionBlock
 * blocks the ignition controller, while WrongIgnition blocks the tracks and the excavator, with
 * this object as the blocker. SetVehicle must run before SetBlocked.
 */
using UnityEngine;

namespace VehicleDynamics
{
    public class ExcavatorIgnitionBlock : IExcavatorIgnitionBlock
    {
        private IIgnitionController ignitionController;
        private ITracks tracks;
        private IExcavator excavator;
        private bool _isBlocked;
        private BlockType blockType;
		
		public enum BlockType
        {
            IgnitionBlock,
            WrongIgnition
        }

        public ExcavatorIgnitionBlock(IExcavator _excavator, ExcavatorSettings _settings)
        {
            excavator = _excavator;
            blockType = _settings.blockType;
        }

        public void SetVehicle(Vehicle vehicle)
        {
            ignitionController = vehicle.GetInteriorComponent<IIgnitionController>();
            tracks = vehicle.GetInteriorComponent<ITracks>();
        }

        public void SetBlocked(bool isBlocked)
        {
            switch(blockType)
            {
                case BlockType.IgnitionBlock:
                    // Only state changes are forwarded, so repeated identical calls do nothing.
                    if (isBlocked != _isBlocked)
                    {
                        ignitionController.SetBlocked(this, isBlocked);
                        _isBlocked = isBlocked;
                    }
                    break;

                case BlockType.WrongIgnition:
                    // Requests made while ignition is Off are dropped without updating _isBlocked,
                    // so the same request takes effect on a later call once ignition is on.
                    if (isBlocked != _isBlocked && ignitionController.Status != IgnitionController.IgnitionStatus.Off)
                    {
                        tracks.SetBlocked(this, isBlocked);
                        excavator.SetBlocked(this, isBlocked);
                        _isBlocked = isBlocked;
                    }
                break;
            }

        }
    }
}
