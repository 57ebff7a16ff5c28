namespace Microsoft.SOLVIREN.BitlockerRecovery.CDE
{
    using System.Linq;

    /// <summary>
    ///  The identity class containing all relevant information.
    /// </summary>
    public class IdentityCDE
    {
        private string _userAlias;
        private string _userDomain;
        private string _userMail;
        private string _userMngrAlias;
        /// <summary>
        /// Defaults to 0 until assigned, so an unset object cannot be told apart from one whose
        /// stored ID is 0.
        /// </summary>
        private int _dBID;
        private string _machineName;
        private string _recoveryGUID;
        /// <summary>
        /// Held as raw bytes, unlike RecoveryGUID and VolumnGUID which are strings. The getter
        /// hands back this same array, so a caller that changes its contents changes this object's
        /// copy too.
        /// </summary>
        private byte[] _recoveryPassword;
        /// <summary>
        /// Same sharing rule as RecoveryPassword: the array reference is stored and returned
        /// without copying.
        /// </summary>
        private byte[] _keyPackage;
        /// <summary>
        /// TPMHash and TPMHashString are separate fields and setting one never updates the other,
        /// so whoever fills them must keep the pair consistent.
        /// </summary>
        private byte[] _tpmHash;
        /// <summary>
        /// Set on its own, apart from TPMHash, and defaults to false. Callers may need to read this
        /// flag rather than test the hash for null.
        /// </summary>
        private bool _tpmFound;
        private string _tpmHashString;
        private string _volumnGUID;
        /// <summary>
        /// Defaults to 0 when never assigned. What each role number means is decided by the code
        /// that reads it, not by this class.
        /// </summary>
        private int _userRoleID;
        private string _memberOf;
        private string _machineOwner;

        /// <summary>
        /// A property for alias
        /// </summary>
        public string UserAlias { get { return _userAlias; } set { _userAlias = value; } }

        /// <summary>
        /// A property for userDomain
        /// </summary>
        public string UserDomain { get { return _userDomain; } set { _userDomain = value; } }

        /// <summary>
        /// A property for userMail
        /// </summary>
        public string UserMail { get { return _userMail; } set { _userMail = value; } }

        /// <summary>
        /// A property for userMngr alias
        /// </summary>
        public string UserMngrAlias { get { return _userMngrAlias; } set { _userMngrAlias = value; } }

        /// <summary>
        /// A property for DBID
        /// </summary>
        public int DBID { get { return _dBID; } set { _dBID = value; } }

        /// <summary>
        /// A property for machineName
        /// </summary>
        public string MachineName { get { return _machineName; } set { _machineName = value; } }

        /// <summary>
        /// A property for recoveryGUID.
        /// </summary>
        public string RecoveryGUID { get { return _recoveryGUID; } set { _recoveryGUID = value; } }

        /// <summary>
        /// A property forrecoveryPassword
        /// </summary>
        public byte[] RecoveryPassword { get { return _recoveryPassword; } set { _recoveryPassword = value; } }

        /// <summary>
        /// A property for keyPackage.
        /// </summary>
        public byte[] KeyPackage { get { return _keyPackage; } set { _keyPackage = value; } }

        /// <summary>
        /// A property for tpmHash
        /// </summary>
        public byte[] TPMHash { get { return _tpmHash; } set { _tpmHash = value; } }

        /// <summary>
        /// A property for tpmFound
        /// </summary>
        public bool TPMFound { get { return _tpmFound; } set { _tpmFound = value; } }

        /// <summary>
        /// A property for tpmHashString
        /// </summary>
        public string TPMHashString { get { return _tpmHashString; } set { _tpmHashString = value; } }

        /// <summary>
        /// A property for volumnGUID
        /// </summary>
        public string VolumnGUID { get { return _volumnGUID; } set { _volumnGUID = value; } }

        /// <summary>
        /// A property for role
        /// </summary>
        public int UserRoleID { get { return _userRoleID; } set { _userRoleID = value; } }

        /// <summary>
        /// A property for memberOf
        /// </summary>
        public string MemberOf { get { return _memberOf; } set { _memberOf = value; } }

        /// <summary>
        /// A property for machineOwner
        /// </summary>
        public string MachineOwner { get { return _machineOwner; } set { _machineOwner = value; } }
    }

    /// <summary>
    /// The EmailFormat class holding the sender, purpose and message of an email.
    /// </summary>
    public class EmailFormatCDE
    {
        /// <summary>
        /// Every string here starts as null, and the setters accept null or empty values without
        /// any check.
        /// </summary>
        private string _fromAlias;
        private string _purpose;
        private string _message;

        /// <summary>
        /// A property for from alias
        /// </summary>
        public string FromAlias { get { return _fromAlias; } set { _fromAlias = value; } }

        /// <summary>
        /// A property for purpose
        /// </summary>
        public string Purpose { get { return _purpose; } set { _purpose = value; } }

        /// <summary>
        /// A property for message
        /// </summary>
        public string Message { get { return _message; } set { _message = value; } }
    }
}
