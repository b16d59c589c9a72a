/*
 * Wraps the pulse-state service calls: create, get, update and delete. Each builds a request
 * object, sends it through Adapter.ProcessRequestAsync and returns the response Value. Create
 * yields the PulseState whose ID the other three take as stateID. The state content itself travels
 * as a plain string and is never parsed here.
 */
using System.Threading.Tasks;
using Caffeine.Auth.Models;
using Caffeine.Runtime.Core.Models;
using Caffeine.Runtime.Core.Utilities;
using Caffeine.Services;
using Caffeine.Services.Multiplayer.Requests;

namespace Caffeine.Runtime.Core.Pulse
{
    public class BasePulse
    {
        /// <summary>
        /// Sends no body and returns the new PulseState, whose ID the other calls need.
        /// </summary>
        public async Task<PulseState> CreatePulseStateAsync()
        {
            var request = new PulseStateCreateRequest();
            var response = await Adapter.ProcessRequestAsync<None, PulseState>(request);
            return response.Value;
        }

        /// <summary>
        /// Returns the stored state as a raw string, not as a PulseState.
        /// </summary>
        public async Task<string> GetPulseStateAsync(string stateID)
        {
            var request = new PulseStateGetRequest
            {
                StateId = stateID
            };
            var response = await Adapter.ProcessRequestAsync<None, string>(request);
            return response.Value;
        }

        /// <summary>
        /// Sends pulseState as the string request body for stateID and returns the PulseState from
        /// the reply.
        /// </summary>
        public async Task<PulseState> UpdateRemoteRoomAsync(string stateID, string pulseState)
        {
            var request = new PulseStateUpdateRequest
            {
                StateId = stateID,
                PulseState = pulseState
            };
            var response = await Adapter.ProcessRequestAsync<string, PulseState>(request);
            return response.Value;
        }

        /// <summary>
        /// Sends only the state id with a None body type and returns the PulseState from the reply.
        /// </summary>
        public async Task<PulseState> DeleteRemoteRoomAsync(string stateID)
        {
            var request = new PulseStateDeleteRequest
            {
                StateId = stateID
            };
            var response = await Adapter.ProcessRequestAsync<None, PulseState>(request);
            return response.Value;
        }
    }
}
