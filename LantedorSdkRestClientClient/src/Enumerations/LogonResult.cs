/*
 * Names each outcome a logon attempt can report as a string constant, lists all of them in Values,
 * and pairs each one with an integer in ResourceDict. Both collections are built when the type is
 * first used: the field initializers create them, then the static constructor fills the
 * dictionary. Each name listed in Values has exactly one dictionary entry, so a lookup with any of
 * these constants finds a value.
 */
using System;
using System.Collections.Generic;


namespace Lantedor.Sdk.Rest.Client.Client.Enumerations
{
    /// <summary>
    /// There is no explicit instance constructor, so the compiler supplies a public parameterless
    /// one, and an instance holds no state.
    /// </summary>
    public class LogonResult
    {
		/// <summary>
		/// Each constant's value equals its identifier text, so nameof(Success) and Success give
		/// the same string; renaming only one side breaks that match.
		/// </summary>
		public const String Success = "Success";
		public const String Failure = "Failure";
		public const String InvalidServerVersion = "InvalidServerVersion";
    	public const String ConnectionLost = "ConnectionLost";
    	public const String NewConnection = "NewConnection";
    	public const String NewBackupConnection = "NewBackupConnection";
    	public const String InvalidCredentials = "InvalidCredentials";
    	public const String InsufficientPrivileges = "InsufficientPrivileges";
    	public const String InsufficientSecurityLevel = "InsufficientSecurityLevel";
    	public const String ConnectionAttempt = "ConnectionAttempt";
    	public const String OperationTimeout = "OperationTimeout";
    	public const String LicenseError = "LicenseError";
    	public const String UnableToRetrievePrivileges = "UnableToRetrievePrivileges";
    	public const String UnableToIdentifyClientApplication = "UnableToIdentifyClientApplication";
    	public const String NoAuthenticationAgent = "NoAuthenticationAgent";
    	public const String TooManyAuthenticationAgents = "TooManyAuthenticationAgents";
    	public const String AuthenticationAgentResponseTimeout = "AuthenticationAgentResponseTimeout";
    	public const String AuthenticationAgentImportFailure = "AuthenticationAgentImportFailure";
    	public const String UserAccountDisabledOrLocked = "UserAccountDisabledOrLocked";
    	public const String UserAndSupervisorOnDifferentDomains = "UserAndSupervisorOnDifferentDomains";
    	public const String AlreadyConnected = "AlreadyConnected";
    	public const String PasswordExpired = "PasswordExpired";
		public const String SpecifyDomain = "SpecifyDomain";
    	public const String DisallowedBySchedule = "DisallowedBySchedule";
    	public const String ExceededNumberOfWorkstations = "ExceededNumberOfWorkstations";
    	public const String CertificateRegistrationError = "CertificateRegistrationError";
    	public const String PasswordComplexityInsufficient = "PasswordComplexityInsufficient";
    	public const String InvalidSupervisor = "InvalidSupervisor";
    	public const String SupervisorPasswordIsEmpty = "SupervisorPasswordIsEmpty";
    	public const String CantSuperviseSelf = "CantSuperviseSelf";
    	public const String DirectoryRedirect = "DirectoryRedirect";
    	public const String LogonAborted = "LogonAborted";
    	public const String MissingRequestUserChangePassordEvent = "MissingRequestUserChangePassordEvent";
    	public const String LogonNegotiate = "LogonNegotiate";
    	public const String DirectoryCertificateNotTrusted = "DirectoryCertificateNotTrusted";
    	public const String SessionExpired = "SessionExpired";
    	public const String InteractiveLogonRequired = "InteractiveLogonRequired";
    	public const String InvalidServerEndpoint = "InvalidServerEndpoint";
    	public const String BruteForceThrottling = "BruteForceThrottling";
    	public const String DeniedByFirewall = "DeniedByFirewall";
    	public const String ExternalPasswordExpired = "ExternalPasswordExpired";

		/// <summary>
		/// Lists the outcome names in the same order as their declarations; the private setter
		/// keeps the property from being reassigned outside the class.
		/// </summary>
		public static List<String> Values { get; private set; } = new List<String>
		{
			Success,
			Failure,
			InvalidServerVersion,
			ConnectionLost,
			NewConnection,
			NewBackupConnection,
			InvalidCredentials,
			InsufficientPrivileges,
			InsufficientSecurityLevel,
			ConnectionAttempt,
			OperationTimeout,
			LicenseError,
			UnableToRetrievePrivileges,
			UnableToIdentifyClientApplication,
			NoAuthenticationAgent,
			TooManyAuthenticationAgents,
			AuthenticationAgentResponseTimeout,
			AuthenticationAgentImportFailure,
			UserAccountDisabledOrLocked,
			UserAndSupervisorOnDifferentDomains,
			AlreadyConnected,
			PasswordExpired,
			SpecifyDomain,
			DisallowedBySchedule,
			ExceededNumberOfWorkstations,
			CertificateRegistrationError,
			PasswordComplexityInsufficient,
			InvalidSupervisor,
			SupervisorPasswordIsEmpty,
			CantSuperviseSelf,
			DirectoryRedirect,
			LogonAborted,
			MissingRequestUserChangePassordEvent,
			LogonNegotiate,
			DirectoryCertificateNotTrusted,
			SessionExpired,
			InteractiveLogonRequired,
			InvalidServerEndpoint,
			BruteForceThrottling,
			DeniedByFirewall,
			ExternalPasswordExpired,
		};

		/// <summary>
		/// The initializer creates this dictionary empty, and C# runs static field initializers
		/// before the static constructor body, so the Add calls below always have a dictionary to
		/// fill. Indexing it with a string that is not one of these constants throws
		/// KeyNotFoundException, while TryGetValue returns false instead.
		/// </summary>
		public static Dictionary<String,int> ResourceDict { get; private set; } = new Dictionary<string, int>();
		/// <summary>
		/// Adds one entry per outcome. Dictionary.Add throws on a repeated key, and an exception
		/// here surfaces as TypeInitializationException on first use of the type, so a new constant
		/// whose text matches an existing key would make the whole class unusable. Each new outcome
		/// needs its own line both here and in Values.
		/// </summary>
		static LogonResult()
		{
        	ResourceDict.Add(Success,679);
        	ResourceDict.Add(Failure,672);
        	ResourceDict.Add(InvalidServerVersion,675);
        	ResourceDict.Add(ConnectionLost,671);
        	ResourceDict.Add(NewConnection,5144);
        	ResourceDict.Add(NewBackupConnection,676);
        	ResourceDict.Add(InvalidCredentials,674);
        	ResourceDict.Add(InsufficientPrivileges,673);
        	ResourceDict.Add(InsufficientSecurityLevel,9760);
        	ResourceDict.Add(ConnectionAttempt,680);
        	ResourceDict.Add(OperationTimeout,678);
        	ResourceDict.Add(LicenseError,974);
        	ResourceDict.Add(UnableToRetrievePrivileges,3958);
        	ResourceDict.Add(UnableToIdentifyClientApplication,4193);
        	ResourceDict.Add(NoAuthenticationAgent,2430);
        	ResourceDict.Add(TooManyAuthenticationAgents,2429);
        	ResourceDict.Add(AuthenticationAgentResponseTimeout,2431);
        	ResourceDict.Add(AuthenticationAgentImportFailure,2438);
        	ResourceDict.Add(UserAccountDisabledOrLocked,3936);
        	ResourceDict.Add(UserAndSupervisorOnDifferentDomains,7785);
        	ResourceDict.Add(AlreadyConnected,8536);
        	ResourceDict.Add(PasswordExpired,7287);
			ResourceDict.Add(SpecifyDomain, 7669);
        	ResourceDict.Add(DisallowedBySchedule,7289);
        	ResourceDict.Add(ExceededNumberOfWorkstations,7290);
        	// Three outcomes map to -1 rather than to a positive number: this one,
        	// PasswordComplexityInsufficient and SessionExpired. Code that reads these values
        	// therefore cannot assume every entry is positive.
        	ResourceDict.Add(CertificateRegistrationError,-1);
        	ResourceDict.Add(PasswordComplexityInsufficient,-1);
        	ResourceDict.Add(InvalidSupervisor,7288);
        	ResourceDict.Add(SupervisorPasswordIsEmpty,9437);
        	ResourceDict.Add(CantSuperviseSelf,7576);
        	ResourceDict.Add(DirectoryRedirect,8204);
        	ResourceDict.Add(LogonAborted,8631);
        	ResourceDict.Add(MissingRequestUserChangePassordEvent,8632);
        	ResourceDict.Add(LogonNegotiate,11090);
        	ResourceDict.Add(DirectoryCertificateNotTrusted,12097);
        	ResourceDict.Add(SessionExpired,-1);
        	ResourceDict.Add(InteractiveLogonRequired,14028);
        	ResourceDict.Add(InvalidServerEndpoint,14234);
        	ResourceDict.Add(BruteForceThrottling,14397);
        	ResourceDict.Add(DeniedByFirewall,14889);
        	// This maps to 7287, the same number as PasswordExpired, so the mapping is not
        	// one-to-one and cannot be inverted into a number-to-name lookup without losing one of
        	// the two names.
        	ResourceDict.Add(ExternalPasswordExpired,7287);

		}
	}
}
