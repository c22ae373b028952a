/*
 * Bundles handler objects together; its only member is the LogWasSent message-box handler.
 */
using Brivavel.Most.CAT.Log.Handler;

namespace Brivavel.Most.CAT
{
    public class Handlers
    {
        public LogWasSent LogWasSent;
    }
}
