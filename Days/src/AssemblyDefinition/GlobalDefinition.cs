using System;

namespace AssemblyDefinition
{
    internal class GlobalDefinition
    {
        #region Constant

        #region Version

        private const string _this_year  = "2016";
        private const string _build_year = "2016";
        private const string _build_month = "04";
        private const string _build_day = "13";

        private const string _filever_major = "8";
        private const string _filever_minor = "3";
        private const string _filever_revision = "0";
        private const string _filever_build_number = "320";

        /// <summary>
        /// The product version parts are kept apart from the file version parts, so either version
        /// can change without changing the other.
        /// </summary>
        private const string _prodver_major = "8";
        private const string _prodver_minor = "3";
        private const string _prodver_revision = "0";
        private const string _prodver_build_number = "320";

        private const string _product_name = "EDIUS";

        #endregion

        #region Copyright

        private const string str_copyright_year = "2013-2016";

        #endregion

        #endregion

        #region Common

        public const string company_name            = "IxmeZo K.K.";
        public const string file_version            = _filever_major + "." +_filever_minor + "." + _filever_revision + "." + _filever_build_number;
        public const string product_name            = _product_name;
        public const string product_version         = _prodver_major + "." + _prodver_minor + "." + _prodver_revision + "." + _prodver_build_number;

        public const string legal_trademarks        = _product_name + " is a registered trademark of IxmeZo K.K.";
        public const string legal_copyright         = "Copyright (C) " + str_copyright_year + " IxmeZo K.K. All rights reserved.";

        public const string file_description = "CYLAREX Browser";

        #endregion
    }
}
