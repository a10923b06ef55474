using System;
using System.Collections.Generic;

namespace Lantedor.Sdk.Rest.Client.Client.Enumerations
{
    /// <summary>
    /// Static class containing the unique IDs of the SC standard plugins
    /// </summary>
    public static class ExtensionIds
    {
        /// <summary>
        /// ZeroConfiguration plugin ID
        /// </summary>
        public static readonly Guid ZeroConfiguration = new Guid("{41af6483-c7af-4db3-bfe9-0b4172e469b5}");

        /// <summary>
        /// Vivotek plugin ID
        /// </summary>
        public static readonly Guid Vivotek = new Guid("{e3ecfacd-446e-4280-8103-c8126ce47dff}");

        /// <summary>
        /// Verint plugin ID
        /// </summary>
        public static readonly Guid Verint = new Guid("{f8fcf49e-2d7a-4cf7-8315-1f133ac8ab02}");

        /// <summary>
        /// UPnP plugin ID
        /// </summary>
        public static readonly Guid UPnP = new Guid("{c39a202d-4fc5-4b79-8f4d-628022c880b0}");

        /// <summary>
        /// Sony plugin ID
        /// </summary>
        public static readonly Guid Sony = new Guid("{759b7e57-f7c8-4fe3-90c9-ccf527bb8af9}");

        /// <summary>
        /// Pelco plugin ID
        /// </summary>
        public static readonly Guid Pelco = new Guid("{6f6954f7-d629-4d28-9c8e-4bbfe329da32}");

        /// <summary>
        /// Panasonic plugin ID
        /// </summary>
        public static readonly Guid Panasonic = new Guid("{72a434b9-1816-4f8a-b8e5-b388d7a9e510}");

        /// <summary>
        /// Siqura plugin ID
        /// </summary>
        public static readonly Guid Siqura = new Guid("{5152e215-e6d0-4ca2-86b1-06788a88a8cf}");

        /// <summary>
        /// IQinVision plugin ID
        /// </summary>
        public static readonly Guid IQinVision = new Guid("{c5143f81-c350-4ebe-b9be-d5865d95497c}");

        /// <summary>
        /// Generic plugin ID
        /// </summary>
        public static readonly Guid Generic = new Guid("{3fcfdc49-2d74-47e1-a5c8-54f8431e79cf}");

        /// <summary>
        /// Lantedor plugin ID
        /// </summary>
        public static readonly Guid Lantedor = new Guid("{48d74168-513c-485e-a720-7057ba5b9d9d}");

        /// <summary>
        /// InterlogixWaveletJPEG2000 plugin ID
        /// </summary>
        public static readonly Guid InterlogixWaveletJPEG2000 = new Guid("{d4df0ae0-327b-4f25-bbbe-dc3911ba5937}");

        /// <summary>
        /// InterlogixMpeg4 plugin ID
        /// </summary>
        public static readonly Guid InterlogixMpeg4 = new Guid("{1d5ee881-6af1-457b-bbb1-328814855453}");

        /// <summary>
        /// InterlogixMegapixel plugin ID
        /// </summary>
        public static readonly Guid InterlogixMegapixel = new Guid("{63d04a6c-16a5-499f-a92f-91a71964ca5b}");

        /// <summary>
        /// InterlogixCamPlus plugin ID
        /// </summary>
        public static readonly Guid InterlogixCamPlus = new Guid("{b0e9a6e3-83ba-443a-8de9-9b752edaa5ef}");

        /// <summary>
        /// InterlogixCamPlus2IP plugin ID
        /// </summary>
        public static readonly Guid InterlogixCamPlus2IP = new Guid("{740f6360-bd6c-4964-a373-97209010e214}");

        /// <summary>
        /// Bosch plugin ID
        /// </summary>
        public static readonly Guid Bosch = new Guid("{ad64314a-2d95-4deb-9843-a5d6ec08e753}");

        /// <summary>
        /// Axis plugin ID
        /// </summary>
        public static readonly Guid Axis = new Guid("{87d3b215-c462-4f2a-9d55-bacb3614a123}");

        /// <summary>
        /// AutoVu plugin ID
        /// </summary>
        public static readonly Guid AutoVu = new Guid("{8dc994c1-b10c-4ce1-8ab3-2ef3fd43fc24}");

        /// <summary>
        /// Arecont plugin ID
        /// </summary>
        public static readonly Guid Arecont = new Guid("{6bd0330a-6007-46a5-a49c-26c2f612f1ca}");

        /// <summary>
        /// GenericPlus plugin ID
        /// </summary>
        public static readonly Guid GenericPlus = new Guid("{79462bc6-ce72-4d3d-99c0-b9619740199f}");

        /// <summary>
        /// Acti plugin ID
        /// </summary>
        public static readonly Guid Acti = new Guid("{590a835c-3a0f-4215-be8a-07a745429253}");

        /// <summary>
        /// Simulation plugin ID
        /// </summary>
        public static readonly Guid Simulation = new Guid("{b9ac422b-107b-40e0-8cbe-97bc24d80237}");

        /// <summary>
        /// HIDVertX plugin ID
        /// </summary>
        public static readonly Guid HIDVertX = new Guid("{7a27e32f-6727-4c01-969f-5ac691dab796}");

        /// <summary>
        /// Synergis plugin ID
        /// </summary>
        public static readonly Guid Synergis = new Guid("{0b08664f-7d77-46dd-a4f1-fd15b94a2d2e}");

        /// <summary>
        /// SimulationNG plugin ID
        /// </summary>
        public static readonly Guid SimulationNG = new Guid("{5082c752-822e-40bd-ac7a-c039da909910}");

        /// <summary>
        /// CloudLink plugin ID
        /// </summary>
        public static readonly Guid CloudLink = new Guid("{be69f778-2ca8-4cc9-a14e-597b0d8d7616}");

        /// <summary>
        /// This must stay below every plugin ID field. Static readonly fields are initialized in
        /// textual order, so fields declared after this list would still be Guid.Empty when it is
        /// built, and the list would silently hold empty GUIDs instead of the real IDs. A new
        /// plugin ID needs both its field above and an entry here; otherwise it will not appear in
        /// Values. These are static readonly fields, not constants, because a Guid cannot be a C#
        /// constant. The braces in each string are accepted by the Guid(string) parser, and a
        /// malformed string would throw when the type is first used. That would make every member
        /// of this class unusable, not just the bad one.
        /// </summary>
        public static List<Guid> Values { get; private set; } = new List<Guid>()
        {
            ZeroConfiguration,
            Vivotek,
            Verint,
            UPnP,
            Sony,
            Pelco,
            Panasonic,
            Siqura,
            IQinVision,
            Generic,
            Lantedor,
            InterlogixWaveletJPEG2000,
            InterlogixMpeg4,
            InterlogixMegapixel,
            InterlogixCamPlus,
            InterlogixCamPlus2IP,
            Bosch,
            Axis,
            AutoVu,
            Arecont,
            GenericPlus,
            Acti,
            Simulation,
            HIDVertX,
            Synergis,
            SimulationNG,
            CloudLink
        };

    }
}
