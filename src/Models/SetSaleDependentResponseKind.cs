namespace Store.BB.HolooCMS.Models;

/// <summary>
/// Which of the three reply forms a dependent sale came back in, since each fills other fields.
/// </summary>
public enum SetSaleDependentResponseKind
{
    Success,
    ServiceError,
    BusinessError
}
