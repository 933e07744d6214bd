using System;

namespace AssemblyDefinition
{
    class LocalDefinition
    {
        public const String   copyright_year = "2013";

        public const String  description = "Oauth2 Api";

    }

    class GlobalDefinition
    {
        private const String _this_year = "2016";
        private const String _build_year = "2016";
        private const String _build_month = "04";
        private const String _build_day = "13";
        private const String _filever_major = "8";
        private const String _filever_minor = "3";
        private const String _filever_revision = "0";
        private const String _filever_build_number = "320";
        private const String _prodver_major = "8";
        private const String _prodver_minor = "3";
        private const String _prodver_revision = "0";
        private const String _prodver_build_number = "320";
        private const String _product_name = "EDIUS";

        private const String str_copyright_year = "2013-2016";

        public const String company_name = "Northwind Studio Co.";

        public const String file_version = _filever_major + "." + _filever_minor + "." + _filever_revision + "." + _filever_build_number;
        public const String product_name = _product_name;
        public const String product_version = _prodver_major + "." + _prodver_minor + "." + _prodver_revision + "." + _prodver_build_number;

        public const String legal_trademarks = "EDIUS is a registered trademark of Northwind Studio Co.";
        public const String legal_copyright = "Copyright (C) " + str_copyright_year + " Northwind Studio Co. All rights reserved.";
        public const String file_description = LocalDefinition.description;

    }

}
