/*
 * Declares the icons a UI can request, with each member naming a glyph string through its
 * IconSource attribute. GetAttributeValue in Extensions reads that attribute back by looking up
 * the enum field whose name matches the value's ToString. No member has an explicit number, so
 * None is 0, Ack 1, Alarm 2, Analytics 3, and each later member's value is its position in the
 * list. Many glyph strings are reused across members, so the enum describes meanings while the
 * attribute picks the image.
 */
using Lantedor.Attributes;

namespace Lantedor.Enums
{
    /// <summary>
    ///     Security Center icons available.
    /// </summary>
    public enum Icons
    {
        /// <summary>
        /// No IconSource, so GetAttributeValue returns null for this member; callers need to handle
        /// a missing glyph.
        /// </summary>
        None,

        // A
        [IconSource("sc-check")]
        Ack,

        /// <summary>
        /// Members carry no explicit values, so inserting or reordering entries renumbers
        /// everything after them; stored or serialized integers would then map to other icons.
        /// </summary>
        [IconSource("sc-alarm")]
        Alarm,

        /// <summary>
        /// Analytics and I_SystemGeneric both point at sc-role-gear, so changing one attribute does
        /// not change the other member's glyph.
        /// </summary>
        [IconSource("sc-role-gear")]
        Analytics,

        /// <summary>
        /// AngleRight and ChevronRight share sc-caret-right; ChevronDown and ChevronUp use the
        /// other caret glyphs.
        /// </summary>
        [IconSource("sc-caret-right")]
        AngleRight,

        [IconSource("sc-angle-right-double")]
        AngleRightDouble,

        /// <summary>
        /// The four Arrow members use the PTZ direction glyphs for down, left and up, but
        /// ArrowRight uses sc-next, so the set is not drawn from one glyph family.
        /// </summary>
        [IconSource("sc-ptz-down")]
        ArrowDown,

        [IconSource("sc-ptz-left")]
        ArrowLeft,

        [IconSource("sc-next")]
        ArrowRight,

        [IconSource("sc-timeline-live")]
        ArrowRightThick,

        [IconSource("sc-ptz-up")]
        ArrowUp,

        /// <summary>
        /// Application comes after ArrowUp even though it sorts earlier alphabetically; moving it
        /// into order would shift the value of every later member.
        /// </summary>
        [IconSource("sc-pin-server")]
        Application,

        // B
        [IconSource("sc-arrow-right")]
        Back,

        [IconSource("sc-report-graph-columns")]
        BarChart,

        [IconSource("sc-bell")]
        Bell,

        /// <summary>
        /// Bookmarks and Bookmark use different glyphs, sc-book and sc-bookmark, even though their
        /// names differ only by plural; BookmarkFilled reuses sc-bookmark.
        /// </summary>
        [IconSource("sc-book")]
        Bookmarks,

        [IconSource("sc-bookmark")]
        Bookmark,

        /// <summary>
        /// Building shares sc-area with Area, while SharedArea uses the separate sc-area-big glyph.
        /// </summary>
        [IconSource("sc-area")]
        Building,

        [IconSource("sc-action")]
        Bullhorn,

        [IconSource("sc-burger")]
        Burger,

        // C
        [IconSource("sc-calendar-day")]
        Calendar,

        /// <summary>
        /// Camera uses the camera-wall glyph, which ViewAll shares; the plain sc-camera glyph
        /// belongs to CameraLocked.
        /// </summary>
        [IconSource("sc-camera-wall")]
        Camera,

        [IconSource("sc-camera-multiple")]
        Cameras,

        /// <summary>
        /// CameraSequence and CamerasSequence differ by one letter, are separate members with
        /// separate values, and both resolve to sc-camera-sequence.
        /// </summary>
        [IconSource("sc-camera-sequence")]
        CameraSequence,

        [IconSource("sc-car")]
        Car,

        [IconSource("sc-change-picture")]
        ChangePicture,

        [IconSource("sc-graph-line")]
        ChartUpward,

        /// <summary>
        /// Same glyph as Ack; several members share one glyph, so glyph names cannot be mapped back
        /// to a single member.
        /// </summary>
        [IconSource("sc-check")]
        CheckMark,

        [IconSource("sc-clock")]
        Clock,

        [IconSource("sc-close")]
        Close,

        /// <summary>
        /// CloseCircled shares sc-remove with REMOVED, while Close and IconCancel use sc-close.
        /// </summary>
        [IconSource("sc-remove")]
        CloseCircled,

        /// <summary>
        /// Collapse also serves ExitFullscreen; Fullscreen and View_large use sc-full-screen.
        /// </summary>
        [IconSource("sc-collapse")]
        Collapse,

        [IconSource("sc-co2")]
        CO2,
            
        //D
        [IconSource("sc-warning")]
        Danger,

        /// <summary>
        /// Dome uses sc-dome-glass, whereas CameraPTZ and PTZCamera use sc-dome, so the dome
        /// members do not all show the same image.
        /// </summary>
        [IconSource("sc-dome-glass")]
        Dome,

        /// <summary>
        /// DoorClosed shares its glyph with the later Door member; the other door states each have
        /// their own glyph.
        /// </summary>
        [IconSource("sc-door-closed")]
        DoorClosed,

        [IconSource("sc-door-locked")]
        DoorClosedLocked,

        [IconSource("sc-door-unlocked")]
        DoorClosedUnlocked,

        [IconSource("sc-door-open-1")]
        DoorOpened,

        [IconSource("sc-door-open-locked")]
        DoorOpenedLocked,

        [IconSource("sc-door-open-unlocked")]
        DoorOpenedUnlocked,

        [IconSource("sc-door-activity")]
        DoorPersonIn,
            
        //E
        [IconSource("sc-earth")]
        Earth,

        [IconSource("sc-edit")]
        Edit,

        [IconSource("sc-email")]
        Envelop,

        [IconSource("sc-expand")]
        Expand,

        /// <summary>
        /// Extra and Options are separate ellipsis-style members backed by different glyphs,
        /// sc-more and sc-ellipsis-vertical.
        /// </summary>
        [IconSource("sc-more")]
        Extra,

        [IconSource("sc-eye-on")]
        Eye,

        [IconSource("sc-eye-off")]
        EyeShut,
            
        // F
        [IconSource("sc-favorite-off")]
        FavoriteEmpty,

        [IconSource("sc-favorite-on")]
        FavoriteFull,

        [IconSource("sc-fence")]
        Fence,

        [IconSource("sc-filter")]
        Filter,

        [IconSource("sc-fire")]
        Fire,

        [IconSource("sc-flag")]
        Flag,

        [IconSource("sc-flash")]
        Flash,

        [IconSource("sc-folder")]
        Folder,

        [IconSource("sc-forced-entry")]
        ForcedEntry,

        [IconSource("sc-flip-camera")]
        FlipCamera,

        /// <summary>
        /// FocusFar maps to sc-focus-out, while its counterpart FocusNear maps to sc-focus-near.
        /// </summary>
        [IconSource("sc-focus-out")]
        FocusFar,

        [IconSource("sc-focus-near")]
        FocusNear,

        //G
        [IconSource("sc-camera-ghost")]
        GhostCamera,

        [IconSource("sc-gun")]
        Gun,

        // H
        [IconSource("sc-heart-rate")]
        Heartbeat,

        [IconSource("sc-history")]
        History,

        [IconSource("sc-home")]
        Home,

        /// <summary>
        /// Hotlist uses sc-asset, but AlarmHotlist further down uses sc-plate, so the two hotlist
        /// members differ in image.
        /// </summary>
        [IconSource("sc-asset")]
        Hotlist,

        // I
        [IconSource("sc-info")]
        Info,

        [IconSource("sc-intrusion-1")]
        Intrusion1,

        /// <summary>
        /// IO1 shares sc-io-1 with Device.
        /// </summary>
        [IconSource("sc-io-1")]
        IO1,

        [IconSource("sc-aperture-close")]
        IrisClose,

        [IconSource("sc-aperture-open")]
        IrisOpen,

        // J
        [IconSource("sc-plug-in")]
        Jigsaw,

        /// <summary>
        /// This glyph name repeats the prefix, unlike its neighbours.
        /// </summary>
        [IconSource("sc-sc-key")]
        Key,

        /// <summary>
        /// Joystick and the Jump members sit after Key in the J group; as elsewhere, their order
        /// and not their letters sets their values.
        /// </summary>
        [IconSource("sc-joystick")]
        Joystick,

        [IconSource("sc-timeline-rewind-5")]
        JumpBack,

        [IconSource("sc-timeline-rewind-15")]
        JumpBack15,

        /// <summary>
        /// Uses the same glyph as History.
        /// </summary>
        [IconSource("sc-history")]
        JumpFoward,

        //L
        [IconSource("sc-report-list")]
        List,

        [IconSource("sc-target-1")]
        LocateMe,

        [IconSource("sc-locate-me-1")]
        LocateMeArrow,

        [IconSource("sc-locate-me-2")]
        LocateMeArrow2,

        [IconSource("sc-locate-me")]
        LocateMeArrow3,

        [IconSource("sc-map-pin")]
        Location,

        [IconSource("sc-lock")]
        Lock,

        /// <summary>
        /// Lpr and LprUnit both use sc-lpr-unit, while LprReadAndHit and LicensePlate use sc-plate.
        /// </summary>
        [IconSource("sc-lpr-unit")]
        Lpr,

        //M
        [IconSource("sc-map")]
        Map,

        [IconSource("sc-macro")]
        Macro,

        [IconSource("sc-message")]
        Message,

        /// <summary>
        /// Minus and Plus reuse the PTZ zoom glyphs; Add shares sc-ptz-zoom-in with Plus.
        /// </summary>
        [IconSource("sc-ptz-zoom-out")]
        Minus,

        [IconSource("sc-airport-passenger")]
        Motion,

        [IconSource("sc-motion-sensor")]
        MotionSensor,

        //N
        [IconSource("sc-timeline-frame-next")]
        NextSegment,

        // O
        [IconSource("sc-ellipsis-vertical")]
        Options,

        [IconSource("sc-overtime")]
        OvertimeRule,

        // P
        [IconSource("sc-patroller")]
        Patroller,

        [IconSource("sc-timeline-pause")]
        Pause,

        [IconSource("sc-permit")]
        Permit,

        [IconSource("sc-permit-restriction")]
        PermitRestriction,

        [IconSource("sc-tile-preview-left-on")]
        PictureInPicture,

        [IconSource("sc-timeline-play")]
        Play,

        [IconSource("sc-ptz-zoom-in")]
        Plus,

        [IconSource("sc-timeline-frame-previous")]
        PreviousSegment,

        /// <summary>
        /// Polygon follows PreviousSegment, out of alphabetical order within the P group.
        /// </summary>
        [IconSource("sc-polygon")]
        Polygon,

        //Q
        [IconSource("sc-help")]
        QuestionMark,
            
        // R
        [IconSource("sc-timeline-record")]
        Record,

        /// <summary>
        /// Rectangle draws the sc-zone glyph; no other member uses it.
        /// </summary>
        [IconSource("sc-zone")]
        Rectangle,

        // S
        [IconSource("sc-pin-server2")]
        Server,

        [IconSource("sc-gear")]
        Settings,

        [IconSource("sc-share")]
        Share,

        [IconSource("sc-notepad-2")]
        Summary,

        /// <summary>
        /// SirenBright shares sc-threat with General_User2.
        /// </summary>
        [IconSource("sc-threat")]
        SirenBright,

        [IconSource("sc-snapshot")]
        Snapshot,

        [IconSource("sc-step-back")]
        StepBack,

        // T
        [IconSource("sc-tile1x3x3")]
        TilePattern,

        /// <summary>
        /// Shares its glyph with Earth.
        /// </summary>
        [IconSource("sc-earth")]
        TilePlugin,

        [IconSource("sc-torch-on")]
        TorchOn,

        [IconSource("sc-torch-off")]
        TorchOff,

        /// <summary>
        /// Trash and Reset share sc-clear; Unlock below it sits under the T header but belongs to
        /// no group by letter.
        /// </summary>
        [IconSource("sc-clear")]
        Trash,

        [IconSource("sc-unlock")]
        Unlock,
            
        // U
        [IconSource("sc-user")]
        User,

        [IconSource("sc-people")]
        Users,

        /// <summary>
        /// Search and SignOut sit in the U group; only their position, not the header, matters to
        /// their values.
        /// </summary>
        [IconSource("sc-search")]
        Search,

        [IconSource("sc-sign-out")]
        SignOut,

        /// <summary>
        /// Entries from here on are not in the alphabetical group their comment headers suggest;
        /// the order still decides the numeric values.
        /// </summary>
        [IconSource("sc-sort-down")]
        SortDown,
            
        [IconSource("sc-swap")]
        Swap,

        [IconSource("sc-pin-1")]
        ThumbTack,

        /// <summary>
        /// Warning uses sc-error, the same glyph as Error, while Danger, Alert, McIncident,
        /// MenuIncidentInProgress and WarningAlert use sc-warning, so Warning and WarningAlert show
        /// different images.
        /// </summary>
        [IconSource("sc-error")]
        Warning,

        [IconSource("sc-volume-mute")]
        VolumeMute,

        [IconSource("sc-volume-low")]
        VolumeLow,

        [IconSource("sc-volume-loud")]
        VolumeLoud,

        /// <summary>
        /// Window shares sc-window with SideWindowArmed; Window is the last member before the
        /// appended block.
        /// </summary>
        [IconSource("sc-window")]
        Window,

        // Added at the end so the members above keep their values; each takes the glyph nearest its name.
        [IconSource("sc-alarm")]
        ActiveAlarm,

        [IconSource("sc-message")]
        MessageReply,

        [IconSource("sc-report-list")]
        Reports,

        [IconSource("sc-clear")]
        Reset,

        [IconSource("sc-timeline-record")]
        StartTriggersRecording,

        [IconSource("sc-earth")]
        Web,

        /// <summary>
        /// General_Alarm keeps its underscore; ToString returns names exactly as declared, so the
        /// attribute lookup by name still finds this field.
        /// </summary>
        [IconSource("sc-alarm")]
        General_Alarm,

        [IconSource("sc-threat")]
        General_User2,

        [IconSource("sc-cardholder")]
        Access,

        [IconSource("sc-ptz-zoom-in")]
        Add,

        [IconSource("sc-plate")]
        AlarmHotlist,

        [IconSource("sc-alarm")]
        Alarms,

        [IconSource("sc-warning")]
        Alert,

        [IconSource("sc-area")]
        Area,

        /// <summary>
        /// Blank, Default and NONE all resolve to sc-modal.
        /// </summary>
        [IconSource("sc-modal")]
        Blank,

        [IconSource("sc-bookmark")]
        BookmarkFilled,

        [IconSource("sc-camera-ghost")]
        CameraGhost,

        [IconSource("sc-camera-multiple")]
        CameraGroup,

        [IconSource("sc-camera")]
        CameraLocked,

        [IconSource("sc-dome")]
        CameraPTZ,

        [IconSource("sc-camera-sequence")]
        CamerasSequence,

        /// <summary>
        /// Checkmark differs from CheckMark only by case; both are separate members with separate
        /// values, and CHECK and Ack also use sc-check.
        /// </summary>
        [IconSource("sc-check")]
        Checkmark,

        [IconSource("sc-caret-down")]
        ChevronDown,

        [IconSource("sc-caret-right")]
        ChevronRight,

        [IconSource("sc-caret-up")]
        ChevronUp,

        [IconSource("sc-swap")]
        Cycle,

        [IconSource("sc-modal")]
        Default,

        [IconSource("sc-io-1")]
        Device,

        [IconSource("sc-investigation")]
        DissolveViewArchiveSearch,

        [IconSource("sc-door-closed")]
        Door,

        [IconSource("sc-error")]
        Error,

        [IconSource("sc-collapse")]
        ExitFullscreen,

        [IconSource("sc-full-screen")]
        Fullscreen,

        [IconSource("sc-role-gear")]
        I_SystemGeneric,

        [IconSource("sc-close")]
        IconCancel,

        [IconSource("sc-snapshot")]
        IconImage,

        [IconSource("sc-flag")]
        Incident,

        [IconSource("sc-info")]
        InfoFilled,

        [IconSource("sc-info")]
        InfoOutline,

        [IconSource("sc-intrusion")]
        IntrusionArea,

        [IconSource("sc-tile2x2")]
        Layout,

        [IconSource("sc-plate")]
        LicensePlate,

        [IconSource("sc-plate")]
        LprReadAndHit,

        [IconSource("sc-lpr-unit")]
        LprUnit,

        [IconSource("sc-warning")]
        McIncident,

        [IconSource("sc-menu")]
        Menu,

        [IconSource("sc-warning")]
        MenuIncidentInProgress,

        /// <summary>
        /// MobileCredential reuses the sc-sc-key glyph of Key.
        /// </summary>
        [IconSource("sc-sc-key")]
        MobileCredential,

        /// <summary>
        /// NONE is a separate member from None: None is 0 and has no attribute, so it yields a null
        /// glyph, while NONE has a later value and yields sc-modal.
        /// </summary>
        [IconSource("sc-modal")]
        NONE,

        [IconSource("sc-overtime")]
        Overtime,

        [IconSource("sc-dome")]
        PTZCamera,

        [IconSource("sc-permit")]
        Parkingpermit,

        [IconSource("sc-parking-rule")]
        PermitRule,

        [IconSource("sc-permit-restriction")]
        PermitSharedRestriction,

        [IconSource("sc-user")]
        Person,

        [IconSource("sc-timeline-record")]
        Recording,

        [IconSource("sc-report-list")]
        Report,

        [IconSource("sc-permit-restriction")]
        RestrictionRule,

        [IconSource("sc-area-big")]
        SharedArea,

        [IconSource("sc-window")]
        SideWindowArmed,

        [IconSource("sc-tile2x2")]
        TileLayoutView,

        [IconSource("sc-people")]
        UserGroup,

        [IconSource("sc-camera-wall")]
        ViewAll,

        [IconSource("sc-check")]
        CHECK,

        [IconSource("sc-remove")]
        REMOVED,

        [IconSource("sc-home")]
        Site,

        [IconSource("sc-folder")]
        Types,

        [IconSource("sc-full-screen")]
        View_large,

        /// <summary>
        /// person_in_override is lower case with underscores and resolves to sc-user, like User and
        /// Person.
        /// </summary>
        [IconSource("sc-user")]
        person_in_override,

        [IconSource("sc-warning")]
        WarningAlert,

        [IconSource("sc-heart-rate")]
        Diagnostics,

        /// <summary>
        /// Down is the last member; new members appended after it keep every existing value
        /// unchanged, and Down shares sc-caret-down with ChevronDown.
        /// </summary>
        [IconSource("sc-caret-down")]
        Down,
    }
}
