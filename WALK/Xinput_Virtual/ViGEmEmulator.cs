/*
 * Wraps the ViGEm client as an IXboxEmulator that offers only Xbox 360 devices. The constructor
 * tries to create a ViGEmClient and sets Installed from the result, so a missing bus driver or
 * native DLL gives false instead of an exception. CreateDevice wraps each new controller in
 * ViGEmXboxDevice, and Close disposes the client.
 */
using Nefarius.ViGEm.Client;
using Nefarius.ViGEm.Client.Exceptions;
using System;
using System.Collections.Generic;

namespace Xinput_Virtual {
    public class ViGEmEmulator : IXboxEmulator {

        public bool Installed { get; private set; }

        public string Name {
            get { return "ViGEm"; }
        }

        public IEnumerable<DeviceTypes> SupportedDeviceTypes { get; } = new DeviceTypes[] { DeviceTypes.MicrosoftXbox360 };

        private ViGEmClient client;

        [ResolverMethod]
        public ViGEmEmulator() {
            Installed = Initialize();
        }

        public XboxDevice CreateDevice() {
            // Needs Installed to be true; after a failed start, client is null and this call
            // throws.
            return new ViGEmXboxDevice(client.CreateXbox360Controller());
        }

        public void Close() {
            Installed = false;
            client?.Dispose();
        }

        private bool Initialize() {
            try {
                client = new ViGEmClient();
                return true;
            } catch (VigemBusNotFoundException) { } catch (DllNotFoundException) { }
            return false;
        }
    }
}
