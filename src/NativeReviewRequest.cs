/*
 * Review request whose static method does nothing and returns at once.
 */
using UnityEngine;

public class NativeReviewRequest
{
    public NativeReviewRequest() {}

    public static void RequestReview() {
    }
}
