// Stands in for the Prirorio framework (namespace Prirorio): the members that the Countries module calls.
using Microsoft.Extensions.Logging;

namespace Prirorio;

public static class Check
{
    public static string NotNullOrWhiteSpace(string? value, string parameterName)
    {
        if (string.IsNullOrWhiteSpace(value))
        {
            throw new ArgumentException($"{parameterName} can not be null, empty or white space!", parameterName);
        }

        return value;
    }
}

public class BusinessException : Exception
{
    public BusinessException(string? code, string? message, string? details, Exception? innerException, LogLevel logLevel)
        : base(message, innerException)
    {
        Code = code;
    }

    public string? Code { get; }
}

public static class StringExtensions
{
    public static bool IsNullOrWhiteSpace(this string? value) => string.IsNullOrWhiteSpace(value);
}

public static class QueryableExtensions
{
    public static Task<List<T>> ToListAsync<T>(this IQueryable<T> queryable, CancellationToken cancellationToken = default)
        => Task.FromResult(queryable.ToList());
}
