/*
 * One page of results with its continuation token; HasMore is true exactly when that token is
 * non-empty.
 */
using System.Collections.Generic;

namespace Dominio.RotinasAutomaticas.Core.DomainModel.Paging;

public class PagedResult<T>(IReadOnlyList<T> items, string? nextToken, int pageSize)
{
    public IReadOnlyList<T> Items { get; } = items;
    public string? NextToken { get; } = nextToken;
    public int PageSize { get; } = pageSize;
    public bool HasMore => !string.IsNullOrEmpty(NextToken);
}
