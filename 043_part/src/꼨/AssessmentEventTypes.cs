/*
 * Holds two constant event type names for assessment events: one for "available" and one for
 * "acked".
 */
using 꽇;
using System;

namespace 꼨
{
    public class AssessmentEventTypes
    {
        public const String 꽩꽸 = "com.tr.bluemoon.event.renrator.assistedtax.assessment.v1.available";
        public const String 꽩꼚 = "com.tr.bluemoon.event.renrator.assistedtax.assessment.v1.acked";
    }
}
