namespace Store.BB.HolooCMS.Internal.Authentication;

/// <summary>
/// Both the public reference calls and the invoker go through this, so they get their IDs alike.
/// </summary>
internal interface IReferenceIdProvider
{
    Task<string> GetReferenceCodeAsync(CancellationToken cancellationToken);

    Task<string> GetReferenceIdAsync(CancellationToken cancellationToken);
}
