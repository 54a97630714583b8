// Stand-in for Vector's model data server, which can't be had here: the server, its managers and the project.
using System;
using System.Collections.Generic;
using GenTool_CsDataServerBase.Events;
using GenTool_CsDataServerDomAsr4.Impl;

namespace GenTool_CsDataServerBase.Impl
{
  /// <summary>
  /// The data server: the manager of projects and the managers of the domain kinds.
  /// </summary>
  public sealed class DataServerManager
  {
    /// <summary>
    /// Creates the server with its one domain kind, AUTOSAR 4.
    /// </summary>
    public DataServerManager()
    {
      DataServer = new DomainManager(creator => new Project(this));
      Managers = new ManagerList { { "GenTool_CsDataServerDomAsr4", new DomainManager(creator => new Domain((Project)creator.Parent)) } };
    }

    /// <summary>
    /// The manager of projects.
    /// </summary>
    public IDomainManager DataServer { get; private set; }

    /// <summary>
    /// The managers of the domain kinds.
    /// </summary>
    public ManagerList Managers { get; private set; }
  }

  /// <summary>
  /// The domain managers by their type.
  /// </summary>
  public sealed class ManagerList : Dictionary<string, IDomainManager>
  {
    /// <summary>
    /// The manager of the given type.
    /// </summary>
    public IDomainManager FindByManagerType(string managerType)
    {
      return this[managerType];
    }
  }

  /// <summary>
  /// A manager that creates its domains with the given function.
  /// </summary>
  internal sealed class DomainManager : IDomainManager
  {
    private readonly Func<IDomainCreator, object> create;

    internal DomainManager(Func<IDomainCreator, object> create)
    {
      this.create = create;
    }

    public IDomainCreator CreateDomainCreator()
    {
      return new DomainCreator(create);
    }
  }

  /// <summary>
  /// Holds the parent and file of a new domain until it is created.
  /// </summary>
  internal sealed class DomainCreator : IDomainCreator, IProjectData
  {
    private readonly Func<IDomainCreator, object> create;

    internal DomainCreator(Func<IDomainCreator, object> create)
    {
      this.create = create;
    }

    public IProject Parent { get; set; }

    public string FilePath { get; set; }

    public object Create()
    {
      return create(this);
    }
  }

  /// <summary>
  /// A project: hands its domains' messages on to its listeners.
  /// </summary>
  internal sealed class Project : IProject
  {
    internal Project(DataServerManager manager)
    {
      Manager = manager;
    }

    public DataServerManager Manager { get; private set; }

    public event MessageReceiver MessageEvent;

    internal void Report(object sender, string message)
    {
      if (MessageEvent != null)
      {
        MessageEvent(sender, new TextMessage(message));
      }
    }
  }

  /// <summary>
  /// A message with its text.
  /// </summary>
  internal sealed class TextMessage : IMessage
  {
    internal TextMessage(string message)
    {
      Message = message;
    }

    public string Message { get; private set; }
  }
}
