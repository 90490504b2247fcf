/// <summary>
/// Chooses which recipient a mail is sent to: the patient or the owner.
/// </summary>
public enum MailReceiver { Patient, Owner }
