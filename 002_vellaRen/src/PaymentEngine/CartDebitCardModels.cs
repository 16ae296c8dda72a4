using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.Serialization;

namespace vellaRen.PaymentEngine
{
    [Serializable]
    [DebuggerStepThrough]
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [DataContract(Name = "CardRedeemRequest", Namespace = "http://schema.loyalty.example/3.5")]
    public class CardRedeemRequest : IExtensibleDataObject, INotifyPropertyChanged
    {
        [NonSerialized] private ExtensionDataObject extensionDataField;
        [OptionalField] private bool AllowDuplicateField;
        [OptionalField] private decimal AmountField;
        [OptionalField] private string CardNumberField;
        [OptionalField] private string CardPinField;
        [OptionalField] private string CartExternalIdField;
        [OptionalField] private string CartSourceExternalIdField;
        [OptionalField] private string CartUidField;
        [OptionalField] private string CommandUidField;
        [OptionalField] private string CustomerCodeField;
        [OptionalField] private string CustomerUidField;
        [OptionalField] private string ReferenceNumberField;
        [OptionalField] private bool SwipedField;
        [OptionalField] private string TenderCodeField;
        [OptionalField] private string TransactionExternalIdField;
        [OptionalField] private string TransactionSourceExternalIdField;
        [OptionalField] private string TransactionTokenField;
        [OptionalField] private Guid? TransactionUidField;

        [Browsable(false)]
        public ExtensionDataObject ExtensionData
        {
            get { return extensionDataField; }
            set { extensionDataField = value; }
        }

        [DataMember]
        public bool AllowDuplicate
        {
            get { return AllowDuplicateField; }
            set { if (!AllowDuplicateField.Equals(value)) { AllowDuplicateField = value; RaisePropertyChanged("AllowDuplicate"); } }
        }

        [DataMember]
        public decimal Amount
        {
            get { return AmountField; }
            set { if (!AmountField.Equals(value)) { AmountField = value; RaisePropertyChanged("Amount"); } }
        }

        [DataMember]
        public string CardNumber
        {
            get { return CardNumberField; }
            set { if ((object)CardNumberField != (object)value) { CardNumberField = value; RaisePropertyChanged("CardNumber"); } }
        }

        [DataMember]
        public string CardPin
        {
            get { return CardPinField; }
            set { if ((object)CardPinField != (object)value) { CardPinField = value; RaisePropertyChanged("CardPin"); } }
        }

        [DataMember]
        public string CartExternalId
        {
            get { return CartExternalIdField; }
            set { if ((object)CartExternalIdField != (object)value) { CartExternalIdField = value; RaisePropertyChanged("CartExternalId"); } }
        }

        [DataMember]
        public string CartSourceExternalId
        {
            get { return CartSourceExternalIdField; }
            set { if ((object)CartSourceExternalIdField != (object)value) { CartSourceExternalIdField = value; RaisePropertyChanged("CartSourceExternalId"); } }
        }

        [DataMember]
        public string CartUid
        {
            get { return CartUidField; }
            set { if ((object)CartUidField != (object)value) { CartUidField = value; RaisePropertyChanged("CartUid"); } }
        }

        [DataMember]
        public string CommandUid
        {
            get { return CommandUidField; }
            set { if ((object)CommandUidField != (object)value) { CommandUidField = value; RaisePropertyChanged("CommandUid"); } }
        }

        [DataMember]
        public string CustomerCode
        {
            get { return CustomerCodeField; }
            set { if ((object)CustomerCodeField != (object)value) { CustomerCodeField = value; RaisePropertyChanged("CustomerCode"); } }
        }

        [DataMember]
        public string CustomerUid
        {
            get { return CustomerUidField; }
            set { if ((object)CustomerUidField != (object)value) { CustomerUidField = value; RaisePropertyChanged("CustomerUid"); } }
        }

        [DataMember]
        public string ReferenceNumber
        {
            get { return ReferenceNumberField; }
            set { if ((object)ReferenceNumberField != (object)value) { ReferenceNumberField = value; RaisePropertyChanged("ReferenceNumber"); } }
        }

        [DataMember]
        public bool Swiped
        {
            get { return SwipedField; }
            set { if (!SwipedField.Equals(value)) { SwipedField = value; RaisePropertyChanged("Swiped"); } }
        }

        [DataMember]
        public string TenderCode
        {
            get { return TenderCodeField; }
            set { if ((object)TenderCodeField != (object)value) { TenderCodeField = value; RaisePropertyChanged("TenderCode"); } }
        }

        [DataMember]
        public string TransactionExternalId
        {
            get { return TransactionExternalIdField; }
            set { if ((object)TransactionExternalIdField != (object)value) { TransactionExternalIdField = value; RaisePropertyChanged("TransactionExternalId"); } }
        }

        [DataMember]
        public string TransactionSourceExternalId
        {
            get { return TransactionSourceExternalIdField; }
            set { if ((object)TransactionSourceExternalIdField != (object)value) { TransactionSourceExternalIdField = value; RaisePropertyChanged("TransactionSourceExternalId"); } }
        }

        [DataMember]
        public string TransactionToken
        {
            get { return TransactionTokenField; }
            set { if ((object)TransactionTokenField != (object)value) { TransactionTokenField = value; RaisePropertyChanged("TransactionToken"); } }
        }

        [DataMember]
        public Guid? TransactionUid
        {
            get { return TransactionUidField; }
            set { if (!TransactionUidField.Equals(value)) { TransactionUidField = value; RaisePropertyChanged("TransactionUid"); } }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    [Serializable]
    [DebuggerStepThrough]
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [DataContract(Name = "CardDebitRequest", Namespace = "http://schema.loyalty.example/3.5")]
    public class CardDebitRequest : IExtensibleDataObject, INotifyPropertyChanged
    {
        [NonSerialized] private ExtensionDataObject extensionDataField;
        [OptionalField] private bool AllowDuplicateField;
        [OptionalField] private decimal AmountField;
        [OptionalField] private string CartExternalIdField;
        [OptionalField] private string CartSourceExternalIdField;
        [OptionalField] private string CartUidField;
        [OptionalField] private string ReferenceNumberField;
        [OptionalField] private string TransactionCodeField;
        [OptionalField] private string TransactionExternalIdField;
        [OptionalField] private string TransactionSourceExternalIdField;
        [OptionalField] private string TransactionTokenField;
        [OptionalField] private string TransactionUidField;

        [Browsable(false)]
        public ExtensionDataObject ExtensionData
        {
            get { return extensionDataField; }
            set { extensionDataField = value; }
        }

        [DataMember]
        public bool AllowDuplicate
        {
            get { return AllowDuplicateField; }
            set { if (!AllowDuplicateField.Equals(value)) { AllowDuplicateField = value; RaisePropertyChanged("AllowDuplicate"); } }
        }

        [DataMember]
        public decimal Amount
        {
            get { return AmountField; }
            set { if (!AmountField.Equals(value)) { AmountField = value; RaisePropertyChanged("Amount"); } }
        }

        [DataMember]
        public string CartExternalId
        {
            get { return CartExternalIdField; }
            set { if ((object)CartExternalIdField != (object)value) { CartExternalIdField = value; RaisePropertyChanged("CartExternalId"); } }
        }

        [DataMember]
        public string CartSourceExternalId
        {
            get { return CartSourceExternalIdField; }
            set { if ((object)CartSourceExternalIdField != (object)value) { CartSourceExternalIdField = value; RaisePropertyChanged("CartSourceExternalId"); } }
        }

        [DataMember]
        public string CartUid
        {
            get { return CartUidField; }
            set { if ((object)CartUidField != (object)value) { CartUidField = value; RaisePropertyChanged("CartUid"); } }
        }

        [DataMember]
        public string ReferenceNumber
        {
            get { return ReferenceNumberField; }
            set { if ((object)ReferenceNumberField != (object)value) { ReferenceNumberField = value; RaisePropertyChanged("ReferenceNumber"); } }
        }

        [DataMember]
        public string TransactionCode
        {
            get { return TransactionCodeField; }
            set { if ((object)TransactionCodeField != (object)value) { TransactionCodeField = value; RaisePropertyChanged("TransactionCode"); } }
        }

        [DataMember]
        public string TransactionExternalId
        {
            get { return TransactionExternalIdField; }
            set { if ((object)TransactionExternalIdField != (object)value) { TransactionExternalIdField = value; RaisePropertyChanged("TransactionExternalId"); } }
        }

        [DataMember]
        public string TransactionSourceExternalId
        {
            get { return TransactionSourceExternalIdField; }
            set { if ((object)TransactionSourceExternalIdField != (object)value) { TransactionSourceExternalIdField = value; RaisePropertyChanged("TransactionSourceExternalId"); } }
        }

        [DataMember]
        public string TransactionToken
        {
            get { return TransactionTokenField; }
            set { if ((object)TransactionTokenField != (object)value) { TransactionTokenField = value; RaisePropertyChanged("TransactionToken"); } }
        }

        [DataMember]
        public string TransactionUid
        {
            get { return TransactionUidField; }
            set { if ((object)TransactionUidField != (object)value) { TransactionUidField = value; RaisePropertyChanged("TransactionUid"); } }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    [Serializable]
    [DebuggerStepThrough]
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [DataContract(Name = "CardRefundRequest", Namespace = "http://schema.loyalty.example/3.5")]
    public class CardRefundRequest : IExtensibleDataObject, INotifyPropertyChanged
    {
        [NonSerialized] private ExtensionDataObject extensionDataField;
        [OptionalField] private bool AllowDuplicateField;
        [OptionalField] private decimal AmountField;
        [OptionalField] private string CartExternalIdField;
        [OptionalField] private string CartSourceExternalIdField;
        [OptionalField] private string CartUidField;
        [OptionalField] private string ReferenceNumberField;
        [OptionalField] private string TransactionCodeField;
        [OptionalField] private string TransactionExternalIdField;
        [OptionalField] private string TransactionSourceExternalIdField;
        [OptionalField] private string TransactionTokenField;
        [OptionalField] private string TransactionUidField;

        [Browsable(false)]
        public ExtensionDataObject ExtensionData
        {
            get { return extensionDataField; }
            set { extensionDataField = value; }
        }

        [DataMember]
        public bool AllowDuplicate
        {
            get { return AllowDuplicateField; }
            set { if (!AllowDuplicateField.Equals(value)) { AllowDuplicateField = value; RaisePropertyChanged("AllowDuplicate"); } }
        }

        [DataMember]
        public decimal Amount
        {
            get { return AmountField; }
            set { if (!AmountField.Equals(value)) { AmountField = value; RaisePropertyChanged("Amount"); } }
        }

        [DataMember]
        public string CartExternalId
        {
            get { return CartExternalIdField; }
            set { if ((object)CartExternalIdField != (object)value) { CartExternalIdField = value; RaisePropertyChanged("CartExternalId"); } }
        }

        [DataMember]
        public string CartSourceExternalId
        {
            get { return CartSourceExternalIdField; }
            set { if ((object)CartSourceExternalIdField != (object)value) { CartSourceExternalIdField = value; RaisePropertyChanged("CartSourceExternalId"); } }
        }

        [DataMember]
        public string CartUid
        {
            get { return CartUidField; }
            set { if ((object)CartUidField != (object)value) { CartUidField = value; RaisePropertyChanged("CartUid"); } }
        }

        [DataMember]
        public string ReferenceNumber
        {
            get { return ReferenceNumberField; }
            set { if ((object)ReferenceNumberField != (object)value) { ReferenceNumberField = value; RaisePropertyChanged("ReferenceNumber"); } }
        }

        [DataMember]
        public string TransactionCode
        {
            get { return TransactionCodeField; }
            set { if ((object)TransactionCodeField != (object)value) { TransactionCodeField = value; RaisePropertyChanged("TransactionCode"); } }
        }

        [DataMember]
        public string TransactionExternalId
        {
            get { return TransactionExternalIdField; }
            set { if ((object)TransactionExternalIdField != (object)value) { TransactionExternalIdField = value; RaisePropertyChanged("TransactionExternalId"); } }
        }

        [DataMember]
        public string TransactionSourceExternalId
        {
            get { return TransactionSourceExternalIdField; }
            set { if ((object)TransactionSourceExternalIdField != (object)value) { TransactionSourceExternalIdField = value; RaisePropertyChanged("TransactionSourceExternalId"); } }
        }

        [DataMember]
        public string TransactionToken
        {
            get { return TransactionTokenField; }
            set { if ((object)TransactionTokenField != (object)value) { TransactionTokenField = value; RaisePropertyChanged("TransactionToken"); } }
        }

        [DataMember]
        public string TransactionUid
        {
            get { return TransactionUidField; }
            set { if ((object)TransactionUidField != (object)value) { TransactionUidField = value; RaisePropertyChanged("TransactionUid"); } }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    [Serializable]
    [DebuggerStepThrough]
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [DataContract(Name = "CardAuthorizeRequest", Namespace = "http://schema.loyalty.example/3.5")]
    public class CardAuthorizeRequest : IExtensibleDataObject, INotifyPropertyChanged
    {
        [NonSerialized] private ExtensionDataObject extensionDataField;
        [OptionalField] private bool AllowDuplicateField;
        [OptionalField] private decimal AmountField;
        [OptionalField] private string CardNumberField;
        [OptionalField] private string CardPinField;
        [OptionalField] private string CustomerCodeField;
        [OptionalField] private string CustomerUidField;
        [OptionalField] private bool SwipedField;
        [OptionalField] private string TenderCodeField;
        [OptionalField] private string TransactionExternalIdField;
        [OptionalField] private string TransactionTokenField;
        [OptionalField] private string CartUidField;
        [OptionalField] private string ReferenceNumberField;

        [Browsable(false)]
        public ExtensionDataObject ExtensionData
        {
            get { return extensionDataField; }
            set { extensionDataField = value; }
        }

        [DataMember]
        public bool AllowDuplicate
        {
            get { return AllowDuplicateField; }
            set { if (!AllowDuplicateField.Equals(value)) { AllowDuplicateField = value; RaisePropertyChanged("AllowDuplicate"); } }
        }

        [DataMember]
        public decimal Amount
        {
            get { return AmountField; }
            set { if (!AmountField.Equals(value)) { AmountField = value; RaisePropertyChanged("Amount"); } }
        }

        [DataMember]
        public string CardNumber
        {
            get { return CardNumberField; }
            set { if ((object)CardNumberField != (object)value) { CardNumberField = value; RaisePropertyChanged("CardNumber"); } }
        }

        [DataMember]
        public string CardPin
        {
            get { return CardPinField; }
            set { if ((object)CardPinField != (object)value) { CardPinField = value; RaisePropertyChanged("CardPin"); } }
        }

        [DataMember]
        public string CustomerCode
        {
            get { return CustomerCodeField; }
            set { if ((object)CustomerCodeField != (object)value) { CustomerCodeField = value; RaisePropertyChanged("CustomerCode"); } }
        }

        [DataMember]
        public string CustomerUid
        {
            get { return CustomerUidField; }
            set { if ((object)CustomerUidField != (object)value) { CustomerUidField = value; RaisePropertyChanged("CustomerUid"); } }
        }

        [DataMember]
        public bool Swiped
        {
            get { return SwipedField; }
            set { if (!SwipedField.Equals(value)) { SwipedField = value; RaisePropertyChanged("Swiped"); } }
        }

        [DataMember]
        public string TenderCode
        {
            get { return TenderCodeField; }
            set { if ((object)TenderCodeField != (object)value) { TenderCodeField = value; RaisePropertyChanged("TenderCode"); } }
        }

        [DataMember]
        public string TransactionExternalId
        {
            get { return TransactionExternalIdField; }
            set { if ((object)TransactionExternalIdField != (object)value) { TransactionExternalIdField = value; RaisePropertyChanged("TransactionExternalId"); } }
        }

        [DataMember]
        public string TransactionToken
        {
            get { return TransactionTokenField; }
            set { if ((object)TransactionTokenField != (object)value) { TransactionTokenField = value; RaisePropertyChanged("TransactionToken"); } }
        }

        [DataMember]
        public string CartUid
        {
            get { return CartUidField; }
            set { if ((object)CartUidField != (object)value) { CartUidField = value; RaisePropertyChanged("CartUid"); } }
        }

        [DataMember]
        public string ReferenceNumber
        {
            get { return ReferenceNumberField; }
            set { if ((object)ReferenceNumberField != (object)value) { ReferenceNumberField = value; RaisePropertyChanged("ReferenceNumber"); } }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    [Serializable]
    [DebuggerStepThrough]
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [DataContract(Name = "CardReleaseRequest", Namespace = "http://schema.loyalty.example/3.5")]
    public class CardReleaseRequest : IExtensibleDataObject, INotifyPropertyChanged
    {
        [NonSerialized] private ExtensionDataObject extensionDataField;
        [OptionalField] private string ReferenceField;
        [OptionalField] private string TransactionCodeField;

        [Browsable(false)]
        public ExtensionDataObject ExtensionData
        {
            get { return extensionDataField; }
            set { extensionDataField = value; }
        }

        [DataMember]
        public string Reference
        {
            get { return ReferenceField; }
            set { if ((object)ReferenceField != (object)value) { ReferenceField = value; RaisePropertyChanged("Reference"); } }
        }

        [DataMember]
        public string TransactionCode
        {
            get { return TransactionCodeField; }
            set { if ((object)TransactionCodeField != (object)value) { TransactionCodeField = value; RaisePropertyChanged("TransactionCode"); } }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    [Serializable]
    [DebuggerStepThrough]
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [DataContract(Name = "CardCaptureRequest", Namespace = "http://schema.loyalty.example/3.5")]
    public class CardCaptureRequest : IExtensibleDataObject, INotifyPropertyChanged
    {
        [NonSerialized] private ExtensionDataObject extensionDataField;
        [OptionalField] private bool AllowDuplicateField;
        [OptionalField] private decimal AmountField;
        [OptionalField] private string CartExternalIdField;
        [OptionalField] private string CartSourceExternalIdField;
        [OptionalField] private string CartUidField;
        [OptionalField] private string ReferenceNumberField;
        [OptionalField] private string TransactionCodeField;
        [OptionalField] private string TransactionExternalIdField;
        [OptionalField] private string TransactionSourceExternalIdField;
        [OptionalField] private string TransactionTokenField;
        [OptionalField] private string TransactionUidField;

        [Browsable(false)]
        public ExtensionDataObject ExtensionData
        {
            get { return extensionDataField; }
            set { extensionDataField = value; }
        }

        [DataMember]
        public bool AllowDuplicate
        {
            get { return AllowDuplicateField; }
            set { if (!AllowDuplicateField.Equals(value)) { AllowDuplicateField = value; RaisePropertyChanged("AllowDuplicate"); } }
        }

        [DataMember]
        public decimal Amount
        {
            get { return AmountField; }
            set { if (!AmountField.Equals(value)) { AmountField = value; RaisePropertyChanged("Amount"); } }
        }

        [DataMember]
        public string CartExternalId
        {
            get { return CartExternalIdField; }
            set { if ((object)CartExternalIdField != (object)value) { CartExternalIdField = value; RaisePropertyChanged("CartExternalId"); } }
        }

        [DataMember]
        public string CartSourceExternalId
        {
            get { return CartSourceExternalIdField; }
            set { if ((object)CartSourceExternalIdField != (object)value) { CartSourceExternalIdField = value; RaisePropertyChanged("CartSourceExternalId"); } }
        }

        [DataMember]
        public string CartUid
        {
            get { return CartUidField; }
            set { if ((object)CartUidField != (object)value) { CartUidField = value; RaisePropertyChanged("CartUid"); } }
        }

        [DataMember]
        public string ReferenceNumber
        {
            get { return ReferenceNumberField; }
            set { if ((object)ReferenceNumberField != (object)value) { ReferenceNumberField = value; RaisePropertyChanged("ReferenceNumber"); } }
        }

        [DataMember]
        public string TransactionCode
        {
            get { return TransactionCodeField; }
            set { if ((object)TransactionCodeField != (object)value) { TransactionCodeField = value; RaisePropertyChanged("TransactionCode"); } }
        }

        [DataMember]
        public string TransactionExternalId
        {
            get { return TransactionExternalIdField; }
            set { if ((object)TransactionExternalIdField != (object)value) { TransactionExternalIdField = value; RaisePropertyChanged("TransactionExternalId"); } }
        }

        [DataMember]
        public string TransactionSourceExternalId
        {
            get { return TransactionSourceExternalIdField; }
            set { if ((object)TransactionSourceExternalIdField != (object)value) { TransactionSourceExternalIdField = value; RaisePropertyChanged("TransactionSourceExternalId"); } }
        }

        [DataMember]
        public string TransactionToken
        {
            get { return TransactionTokenField; }
            set { if ((object)TransactionTokenField != (object)value) { TransactionTokenField = value; RaisePropertyChanged("TransactionToken"); } }
        }

        [DataMember]
        public string TransactionUid
        {
            get { return TransactionUidField; }
            set { if ((object)TransactionUidField != (object)value) { TransactionUidField = value; RaisePropertyChanged("TransactionUid"); } }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
