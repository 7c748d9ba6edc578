namespace CalsaFen.HostExtensibility.Implementations
{
    /// <summary>
    /// The kinds of VBA components, as grouped in the project's folders.
    /// </summary>
    internal enum ComponentKind
    {
        /// <summary>
        /// Zero, so an unset field reads as no kind.
        /// </summary>
        None = 0,
        Form,
        ClassModule,
        StandardModule,
        Designer,
        UserDocument,
        PropertyPage,
        UserControl,
        VbaDocument
    }

    /// <summary>
    /// What a project lists of its components: the components themselves or their folders.
    /// </summary>
    internal enum ComponentFolderKind
    {
        /// <summary>
        /// Zero, so listing components is the default.
        /// </summary>
        Components = 0,
        Folders
    }

    /// <summary>
    /// The value of a property that the editor does not have.
    /// </summary>
    internal enum PropertyResult
    {
        /// <summary>
        /// The only value, and also the default.
        /// </summary>
        NotSupported = 0
    }
}
