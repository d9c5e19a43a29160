using System.Xml.Serialization;
using System;

namespace DomainEntities
{
	[System.SerializableAttribute()]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
	[System.Diagnostics.DebuggerStepThroughAttribute()]
	[System.ComponentModel.DesignerCategoryAttribute("code")]
	[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
	[System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
	public class MactorExport
	{
		private string fileFormatField;

		private MactorExportInstrumentInfo[] instrumentInfoField;

		public string FileFormat
		{
			get
			{
				return this.fileFormatField;
			}
			set
			{
				this.fileFormatField = value;
			}
		}

		[System.Xml.Serialization.XmlElementAttribute("InstrumentInfo")]
		public MactorExportInstrumentInfo[] InstrumentInfo
		{
			get
			{
				return this.instrumentInfoField;
			}
			set
			{
				this.instrumentInfoField = value;
			}
		}
	}

	[System.SerializableAttribute()]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
	[System.Diagnostics.DebuggerStepThroughAttribute()]
	[System.ComponentModel.DesignerCategoryAttribute("code")]
	[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
	public class MactorExportInstrumentInfo
	{
		private string serialNumberField;

		private MactorExportInstrumentInfoData[] dataField;

		public string SerialNumber
		{
			get
			{
				return this.serialNumberField;
			}
			set
			{
				this.serialNumberField = value;
			}
		}

		[System.Xml.Serialization.XmlElementAttribute("Data")]
		public MactorExportInstrumentInfoData[] Data
		{
			get
			{
				return this.dataField;
			}
			set
			{
				this.dataField = value;
			}
		}
	}

	[System.SerializableAttribute()]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
	[System.Diagnostics.DebuggerStepThroughAttribute()]
	[System.ComponentModel.DesignerCategoryAttribute("code")]
	[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
	public class MactorExportInstrumentInfoData
	{
		private string dataTypeField;

		private string unitField;

		private string parameterNameField;

		private MactorExportInstrumentInfoDataDataPoints[] dataPointsField;

		public string DataType
		{
			get
			{
				return this.dataTypeField;
			}
			set
			{
				this.dataTypeField = value;
			}
		}

		public string Unit
		{
			get
			{
				return this.unitField;
			}
			set
			{
				this.unitField = value;
			}
		}

		public string ParameterName
		{
			get
			{
				return this.parameterNameField;
			}
			set
			{
				this.parameterNameField = value;
			}
		}

		[System.Xml.Serialization.XmlElementAttribute("DataPoints")]
		public MactorExportInstrumentInfoDataDataPoints[] DataPoints
		{
			get
			{
				return this.dataPointsField;
			}
			set
			{
				this.dataPointsField = value;
			}
		}
	}

	[System.SerializableAttribute()]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
	[System.Diagnostics.DebuggerStepThroughAttribute()]
	[System.ComponentModel.DesignerCategoryAttribute("code")]
	[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
	public class MactorExportInstrumentInfoDataDataPoints
	{
		private System.DateTime dataTimeStampField;

		private object dataValueField;

		public System.DateTime DataTimeStamp
		{
			get
			{
				return this.dataTimeStampField;
			}
			set
			{
				this.dataTimeStampField = value;
			}
		}

		public object DataValue
		{
			get
			{
				return this.dataValueField;
			}
			set
			{
				this.dataValueField = value;
			}
		}
	}
}
