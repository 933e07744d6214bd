namespace AssemblyDefinition
{
	class GlobalDefinition
	{
		const string _this_year = "2016";
		const string _build_year = "2016";
		const string _build_month = "04";
		const string _build_day = "13";

		const string _filever_major = "8";
		const string _filever_minor = "3";
		const string _filever_revision = "0";
		const string _filever_build_number = "320";

		const string _prodver_major = "8";
		const string _prodver_minor = "3";
		const string _prodver_revision = "0";
		const string _prodver_build_number = "320";

		const string _product_name = "EDIUS";

		const string str_copyright_year = "2013" + "-" + _this_year;

		public const string company_name = "Northwind Media K.K.";
		/// <summary>
		/// Both version strings follow the pattern major.minor.revision.build. The file and product
		/// versions have separate parts, so changing one leaves the other as it is.
		/// </summary>
		public const string file_version = _filever_major + "." + _filever_minor + "." + _filever_revision + "." + _filever_build_number;
		public const string product_name = _product_name;
		public const string product_version = _prodver_major + "." + _prodver_minor + "." + _prodver_revision + "." + _prodver_build_number;
		public const string legal_trademarks = _product_name + " is a registered trademark of " + company_name;
		public const string legal_copyright = "Copyright (C) " + str_copyright_year + " " + company_name + " All rights reserved.";
		public const string file_description = LocalDefinition.description;
	}
}
