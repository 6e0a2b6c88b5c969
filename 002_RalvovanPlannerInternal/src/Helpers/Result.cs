/*
 * Holds either a value or an Error and is created only by implicit conversion from one of them, so
 * a method can return either directly. IsSuccess tells which one it holds, and Value is the
 * default on failure.
 */
namespace Ralvovan.Planner.Internal.Helpers;

public class Result<TValue>
{
    private readonly TValue value;
    public TValue Value => value;
    public Error Error { get; }
    public bool IsSuccess { get; }
    public bool IsError => !IsSuccess;

    private Result(TValue value)
    {
        IsSuccess = true;
        this.value = value;
        Error = null;
    }

    private Result(Error error)
    {
        IsSuccess = false;
        value = default;
        Error = error;
    }

    public static implicit operator Result<TValue>(TValue value)
        => new (value);

    public static implicit operator Result<TValue>(Error error)
        => new (error);
}
