/*
 * Batch result states; SUCCESS is 0, and the rest follow implicitly as 1 to 3.
 */
namespace atendimento.Enums
{
    public enum CostItemBatchResultStatus
    {
        SUCCESS = 0,
        PENDING,
        IN_PROGRESS,
        ERROR
    }
}
